using IxtaDex.Helpers;

namespace IxtaDex.Other
{
    public static class MobConstantConfigs
    {
        /// <summary>
        /// The back end's address with a trailing '/', for routes appended to it.
        /// </summary>
        public static string HostURL => Settings.UrlApi + "/";

        public const string XTypeJSON = "application/json";

        /// <summary>
        /// Page the FAQ is opened from at start-up.
        /// </summary>
        public const string FrmStartUp = "StartUp";

        /// <summary>
        /// Transaction type, and the parameter of each transaction: profile image (M),
        /// notifications (N), language (L), password change (PC), logout (Lo).
        /// </summary>
        public const string TrxType = "TRX";
        public const string TrxTypeMParam = "M";
        public const string TrxTypeNParam = "N";
        public const string TrxTypeLParam = "L";
        public const string TrxTypePCParam = "PC";
        public const string TrxTypeLoParam = "Lo";
    }
}
