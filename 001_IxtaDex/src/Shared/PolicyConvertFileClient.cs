using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex.Shared.Utils
{
    public class PolicyConvertFileClient
    {
        /// <summary>
        /// The policy document with this id, as the JSON reply ({ "DocumentBase64": ... }); an
        /// empty string when it could not be had.
        /// </summary>
        public async Task<string> GetPolicyDocBase64ByEntityIdAsync(long documentId)
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.GetAsync(ApiHttp.Url("/api/Doc/" + documentId)))
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : string.Empty;
        }
    }
}
