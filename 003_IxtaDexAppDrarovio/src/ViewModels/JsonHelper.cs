using Newtonsoft.Json;
using System.Net.Http;
using System.Threading.Tasks;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// Reads an HTTP response body as JSON. Called both as JsonHelper.ConvertToObjectAsync(response)
    /// and as response.ConvertToObjectAsync().
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// Some callers block on .Result, so the read does not resume on the caller's context.
        /// </summary>
        public static async Task<T> ConvertToObjectAsync<T>(this HttpResponseMessage response)
        {
            string json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
