using IxtaDex.Helpers;

namespace IxtaDex
{
    public static class Constants
    {
        /// <summary>
        /// POST the vehicle to {GetPlateReferenceAPIUrlBase}{GetPlateReferenceAPIUrlBaseExtension}
        /// for its plate reference lists.
        /// </summary>
        public static string GetPlateReferenceAPIUrlBase => Settings.UrlApi + "/m1/vehicle/";
        public const string GetPlateReferenceAPIUrlBaseExtension = "platereference";

        /// <summary>
        /// POST the vehicle to {AddUpdateVehicleAPIUrlBase}{AddUpdateVehicleAPIUrlBaseExtension}
        /// to add or update it.
        /// </summary>
        public static string AddUpdateVehicleAPIUrlBase => Settings.UrlApi + "/m1/vehicle/";
        public const string AddUpdateVehicleAPIUrlBaseExtension = "addupdate";

        /// <summary>
        /// MessagingCenter message that asks for a toast.
        /// </summary>
        public const string AppTostMessageNotification = "AppTostMessageNotification";

        public const string ITALIAN_LANG_CODE = "it";

        public enum ProfileStatusEnum
        {
            I
        }

        public enum AlertMsgTitleEnum
        {
            Error,
            Confirm
        }
    }
}
