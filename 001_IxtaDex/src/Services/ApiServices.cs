using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Services
{
    /// <summary>
    /// The account calls of the login screen.
    /// </summary>
    public class ApiServices
    {
        /// <summary>
        /// Checks the mobile number and the hashed password; Status tells whether the login
        /// passed and Data carries the access token and the parent's details.
        /// </summary>
        public Task<ApiResponse<RespValidateLogin>> Login(ReqValidateLogin request)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<RespValidateLogin>, ReqValidateLogin>("/api/Account/Login", request);
        }

        /// <summary>
        /// Has a one-time password sent to the parent's mobile number; Data tells whether it was
        /// sent and TotalCount how long it stays valid.
        /// </summary>
        public Task<ApiResponse<bool>> SendOTP(ReqRequestOTP request)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<bool>, ReqRequestOTP>("/api/Account/SendOtp", request);
        }

        /// <summary>
        /// A plain GET of an address (absolute, or a route under the base address); with
        /// withToken the signed-in user's token goes along.
        /// </summary>
        public async Task<HttpResponseMessage> ExecuteGetArray(string url, bool withToken)
        {
            using (var client = withToken ? ApiHttp.CreateClient() : new HttpClient())
                return await client.GetAsync(ApiHttp.Url(url));
        }
    }
}
