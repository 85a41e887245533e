using System;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Helpers.Api
{
    /// <summary>
    /// The sign-up calls: captcha, whether a mobile number or e-mail is still free, registering
    /// and the first profile update, and setting a new password.
    /// </summary>
    public class ServiceIxtaDex
    {
        /// <summary>
        /// A captcha token handed out by the server's captcha for this sign-up.
        /// </summary>
        public async Task<string> GetReCaptchaToken()
        {
            using (var client = ApiHttp.CreateClient())
            using (var response = await client.GetAsync(ApiHttp.Url("/api/Captcha/Token")))
                return response.IsSuccessStatusCode ? API.Deserialize<string>(await response.Content.ReadAsStringAsync()) : null;
        }

        /// <summary>
        /// Has the server check the captcha token; the reply's body says { "success": ... }.
        /// </summary>
        public async Task<HttpResponseMessage> CheckTokenRecaptcha(string token)
        {
            using (var client = ApiHttp.CreateClient())
                return await client.PostAsJsonAsync(ApiHttp.Url("/api/Captcha/Verify"), new { Token = token });
        }

        /// <summary>
        /// HttpCode 200 when an account uses the mobile number, 404 when none does.
        /// </summary>
        public Task<ApiResponse<string>> IsMobileExist(string mobileNo)
        {
            return ApiHttp.GetEnvelopeAsync<ApiResponse<string>>("/api/Account/CheckMobile/" + Uri.EscapeDataString(mobileNo ?? string.Empty));
        }

        /// <summary>
        /// HttpCode 200 when an account uses the e-mail, 404 when none does.
        /// </summary>
        public Task<ApiResponse<string>> IsEmailExist(string email)
        {
            return ApiHttp.GetEnvelopeAsync<ApiResponse<string>>("/api/Account/CheckEmail?email=" + Uri.EscapeDataString(email ?? string.Empty));
        }

        /// <summary>
        /// Creates the account from the device named (Android or iOS); HttpCode 200 when created,
        /// 401 with a Message when refused.
        /// </summary>
        public Task<ApiResponse<RespRegister>> RegisterUser(ReqRegisterUser request, string device)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<RespRegister>, ReqRegisterUser>("/api/Account/Register?device=" + Uri.EscapeDataString(device ?? string.Empty), request);
        }

        /// <summary>
        /// Updates the user's profile, signed with the token the page keeps as a resource (the
        /// session's token when it keeps none); HttpCode 200 when updated.
        /// </summary>
        public Task<ApiResponse<long>> UpdateProfile(object userId, ReqProfileUpdate request, StringResource jwtResource)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<long>, ReqProfileUpdate>("/api/Account/Profile/" + Uri.EscapeDataString(Convert.ToString(userId) ?? string.Empty), request, jwtResource?.Value);
        }

        /// <summary>
        /// Sets a new password on the account of the mobile number; HttpCode 200 when set.
        /// </summary>
        public Task<ApiResponse<string>> SetPassword(string mobileNo, string password)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<string>, object>("/api/Account/SetPassword", new { MobileNo = mobileNo, Password = password });
        }
    }
}
