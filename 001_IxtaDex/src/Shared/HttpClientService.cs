using System.Net.Http;
using IxtaDex.Services;

namespace IxtaDex.Shared.HelperClasses
{
    public static class HttpClientService
    {
        /// <summary>
        /// A client addressed at the app's base address, so relative routes such as
        /// "WH_T7/MobConfirmPayment/true/{payUid}" go under it; it carries the signed-in user's
        /// token.
        /// </summary>
        public static HttpClient GetHttpClient()
        {
            return ApiHttp.CreateClient();
        }
    }
}
