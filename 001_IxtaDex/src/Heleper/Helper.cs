using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Services;
using Xamarin.Essentials;

namespace IxtaDex.Heleper
{
    public static class Helper
    {
        /// <summary>
        /// POSTs the object as JSON to the address (or a route under the base address), signed
        /// with the token given.
        /// </summary>
        public static async Task<HttpResponseMessage> PostWithAuthorizationAsync(object body, string url, string token)
        {
            using (var client = ApiHttp.CreateClient(token))
                return await client.PostAsJsonAsync(ApiHttp.Url(url), body);
        }

        /// <summary>
        /// True when the app may use what the permission guards, asking the user first when it
        /// has not been granted yet.
        /// </summary>
        public static async Task<bool> CheckAndGrantAccessPermission(Plugin.Permissions.Abstractions.Permission permission)
        {
            if (permission != Plugin.Permissions.Abstractions.Permission.Camera)
                return false;

            if (await Permissions.CheckStatusAsync<Permissions.Camera>() == PermissionStatus.Granted)
                return true;
            return await Permissions.RequestAsync<Permissions.Camera>() == PermissionStatus.Granted;
        }
    }
}
