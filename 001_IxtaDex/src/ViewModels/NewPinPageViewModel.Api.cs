using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxtaDex.Properties;
using IxtaDex.Views;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class NewPinPageViewModel
    {
        /// <summary>
        /// The page passes how the code was sent (flag) as well; the screen works the same either
        /// way.
        /// </summary>
        public NewPinPageViewModel(int pageCode, string flag, MobmUser user) : this(pageCode, user)
        {
        }

        /// <summary>
        /// Calls the address (or a route under the base address): GET by default, with the
        /// parameters in the query; POST with them as a form. The reply is read as an
        /// ApiResponse.
        /// </summary>
        async Task<ApiResponse<T>> CallApiAsync<T>(string url, HttpMethod method = null, List<KeyValuePair<string, string>> parameters = null)
        {
            method = method ?? HttpMethod.Get;
            string address = ApiHttp.Url(url);
            try
            {
                using (var client = ApiHttp.CreateClient())
                using (var request = new HttpRequestMessage(method, address))
                {
                    if (parameters != null && parameters.Count > 0)
                    {
                        if (method == HttpMethod.Get)
                        {
                            var names = new List<string>();
                            var values = new List<string>();
                            foreach (var parameter in parameters)
                            {
                                names.Add(parameter.Key);
                                values.Add(parameter.Value);
                            }
                            request.RequestUri = new Uri(address + (address.Contains("?") ? "&" : "?") + ApiHttp.Query(names, values));
                        }
                        else
                        {
                            request.Content = new FormUrlEncodedContent(parameters);
                        }
                    }

                    using (var response = await client.SendAsync(request))
                        return await ApiHttp.ReadEnvelopeAsync<ApiResponse<T>>(response);
                }
            }
            catch (HttpRequestException ex) { return ApiHttp.FailedEnvelope<ApiResponse<T>>(ex); }
            catch (TaskCanceledException ex) { return ApiHttp.FailedEnvelope<ApiResponse<T>>(ex); }
        }

        /// <summary>
        /// Checks the code sent for the user's login; the user when it is right, null when not.
        /// </summary>
        async Task<MobmUser> m_ExecuteValidateOTPOfLogin(MobmUser user, string otp)
        {
            var request = new ReqValidateOtp { PhoneNumber = user?.Stkmno, Otp = otp, MsgType = "LOGIN" };
            return await ApiHttp.PostJsonAsync<MobmUser, ReqValidateOtp>("/api/Account/ValidateLoginOtp", request);
        }

        /// <summary>
        /// Signs the user in after the code was accepted; the signed-in user (Stkeerror empty on
        /// success, else the server's message), null when no account has the number.
        /// </summary>
        async Task<MobmUser> ExecuteLoginApi()
        {
            return await ApiHttp.PostJsonAsync<MobmUser, MobmUser>("/api/Account/LoginOtp", mobuser);
        }

        /// <summary>
        /// A forgotten password (page code 3): once the code sent to the number is right, the
        /// new-password page takes this page's place and sets the password of the number's account.
        /// </summary>
        async Task m_ExecuteNewPasswordOtp(string otp)
        {
            ApiResponse<string> result = await CallApiAsync<string>(Helpers.AppConstants.UrlValidateOtp + "/" + mobuser.Stkmno + "/" + otp);
            if (!result.IsSuccess)
            {
                await UserDialogs.Instance.AlertAsync(Resources.OTPInvalid, Resources.error);
                return;
            }
            await Application.Current.MainPage.Navigation.PopAsync();
            await Application.Current.MainPage.Navigation.PushAsync(new NewPasswordPage(mobuser) { Model = new RegisterViewModel(null, true) { MobileNo = mobuser.Stkmno } });
        }

        /// <summary>
        /// Finishes the sign-up of the account of the number just checked; its user's name, "-1"
        /// when no account has the number.
        /// </summary>
        async Task<string> m_ExecuteSingUpApi()
        {
            try
            {
                string userName = await ApiHttp.PostJsonAsync<string, MobmUser>("/api/Account/SignUp", mobuser);
                return string.IsNullOrEmpty(userName) ? "-1" : userName;
            }
            catch (HttpRequestException)
            {
                return "-1";
            }
        }
    }
}
