using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex.Custom
{
    /// <summary>
    /// The motor-policy calls, each named by its action: GET /api/Mobt/{action}?name=value&amp;...
    /// and POST /api/Mobt/{action} with a JSON body.
    /// </summary>
    public static class ServiceCallAsync
    {
        static string Route(string action) => "/api/Mobt/" + Uri.EscapeDataString(action);

        static string Route(string action, List<string> names, List<string> values)
        {
            string query = names == null || names.Count == 0 ? string.Empty : "?" + ApiHttp.Query(names, values ?? new List<string>());
            return Route(action) + query;
        }

        /// <summary>
        /// GETs the action with the named values and reads the reply as T.
        /// </summary>
        public static async Task<T> GetAsync<T>(string action, List<string> names, List<string> values)
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.GetAsync(ApiHttp.Url(Route(action, names, values))))
                return await ApiHttp.ReadEnvelopeAsync<T>(response);
        }

        /// <summary>
        /// GETs the action with one named value and reads the reply as T.
        /// </summary>
        public static Task<T> GetAsync<T>(string action, string name, string value)
        {
            return GetAsync<T>(action, new List<string> { name }, new List<string> { value });
        }

        /// <summary>
        /// GETs the action with the named values and hands back the reply as it came.
        /// </summary>
        public static async Task<HttpResponseMessage> GetResponseAsync(string action, List<string> names, List<string> values)
        {
            using (var client = ApiHttp.CreateClient())
                return await client.GetAsync(ApiHttp.Url(Route(action, names, values)));
        }

        /// <summary>
        /// POSTs the object as JSON to the action and reads the reply as T.
        /// </summary>
        public static async Task<T> PostWithJsonAsync<T>(string action, object body)
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.PostAsJsonAsync(ApiHttp.Url(Route(action)), body))
                return await ApiHttp.ReadEnvelopeAsync<T>(response);
        }
    }
}
