using Newtonsoft.Json;

namespace IxtaDex.Helpers.Api
{
    public static class API
    {
        /// <summary>
        /// Reads JSON text as a T.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
