using IxtaDex.Helpers;

namespace IxtaDex
{
    /// <summary>
    /// The signed-in user as the dashboard reads it.
    /// </summary>
    public static class Util
    {
        public static class MobUser
        {
            /// <summary>
            /// The organisation whose policies and adverts the dashboard shows: the corporate code the
            /// login answer gave.
            /// </summary>
            public static string OrganizationId => Session.CorpCode;
        }
    }
}
