using System.Net.Http;
using Acr.UserDialogs;
using IxtaDex.Services;

namespace IxtaDex.Utilities
{
    public static class AppUtilities
    {
        /// <summary>
        /// A loading dialog, not yet shown: Show() and Hide() it, dispose it when done.
        /// </summary>
        public static IProgressDialog CreateProgressDialog()
        {
            return UserDialogs.Instance.CreateProgressDialog();
        }

        /// <summary>
        /// A client addressed at the app's base address, carrying the signed-in user's token.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return ApiHttp.CreateClient();
        }
    }
}
