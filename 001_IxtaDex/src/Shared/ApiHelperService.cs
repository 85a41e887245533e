using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex.Shared.Helpers
{
    public static class ApiHelperService
    {
        /// <summary>
        /// POSTs the entity as JSON to the address and gives back the reply's status code with
        /// its body read as a TResponse (null when the body is empty).
        /// </summary>
        public static async Task<ApiHelperResult> PostEntityAsync<TResponse, TRequest>(string url, TRequest entity)
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.PostAsJsonAsync(ApiHttp.Url(url), entity))
            {
                string body = await response.Content.ReadAsStringAsync();
                return new ApiHelperResult
                {
                    Code = response.StatusCode,
                    Result = string.IsNullOrWhiteSpace(body) ? null : (object)Newtonsoft.Json.JsonConvert.DeserializeObject<TResponse>(body)
                };
            }
        }
    }

    /// <summary>
    /// A reply's status code and its body as the type asked for.
    /// </summary>
    public class ApiHelperResult
    {
        public HttpStatusCode Code { get; set; }
        public object Result { get; set; }
    }
}
