using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex
{
    public static class ExternalApiService
    {
        /// <summary>
        /// GETs the action under /api/ (for example "Country/FindAllAsync") and hands back the
        /// reply as it came.
        /// </summary>
        public static async Task<HttpResponseMessage> GetRequest(string action)
        {
            using (var client = ApiHttp.CreateClient())
                return await client.GetAsync(ApiHttp.Url("/api/" + action.TrimStart('/')));
        }
    }
}
