using IxtaDex.Helpers;

namespace IxtaDex.Heleper
{
    public static class AppHelper
    {
        /// <summary>
        /// The bearer token of the logged-in user (Session.AccessToken).
        /// </summary>
        public static string token
        {
            get => Session.AccessToken;
            set => Session.AccessToken = value;
        }
    }
}
