/*
 * Drives the registration screen. The view binds its fields into UsrRegister. cmdRegister checks
 * the civil id, posts the request to the register endpoint and reports the result, while CmdLogin
 * replaces the main page with the login page. A successful registration also switches to the login
 * page before showing the server's message.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Abs.Validations;
using IxtaDex.Shared.AppEntities;
using System;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.Shared.Models;
using IxtaDex.App.Drarovio.Views.Account;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class RegisterViewModel : BaseViewModel
    {
        /// <summary>
        /// Request object that the form binds to. Its setter raises no change notice, so replacing
        /// the object does not refresh bindings.
        /// </summary>
        private UserRegisterationRequest usrRegister;
        public ICommand cmdRegister { get; protected set; }
        public ICommand CmdLogin { get; protected set; }
        public UserRegisterationRequest UsrRegister
        {
            get { return usrRegister; }
            set
            {
                usrRegister = value;
            }
        }
        
        public RegisterViewModel()
        {
            UsrRegister = new UserRegisterationRequest();
            cmdRegister = new Command(OnRegister);
            CmdLogin = new Command(OnLogin);
            
        }

        private void OnLogin(object obj)
        {
            // Replacing MainPage instead of pushing a page discards the current navigation stack.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }

        private async void OnRegister(object obj)
        {
            // An invalid civil id stops the handler here with a localized alert, before any
            // request is sent.
            if (Validations.IsInvalidCivilId(UsrRegister.CivilId))
            {
                ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQid"));
                return;
            }
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                var stringPayload = JsonConvert.SerializeObject(UsrRegister);
                var content = new StringContent(stringPayload, Encoding.UTF8, "application/json");
                try
                {
                using (var response = await _httpClient.PostAsJsonAsync("/Api/User/RegisterUser", UsrRegister))
                {
                    
                    // An HTTP 200 alone does not mean success: the body's Status must equal 1, and
                    // any other value shows the server's message as an error. A 404 and every
                    // other status code get fixed messages.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                           
                            ApiResponse<UserAuthenticationResponse> result = await JsonHelper.ConvertToObjectAsync<ApiResponse<UserAuthenticationResponse>>(response);
                            if (result.Status == 1)
                            {
                                // The login page is set first so the success alert appears on top
                                // of it.
                                Application.Current.MainPage = new NavigationPage(new LoginPage());
                                await Application.Current.MainPage.DisplayAlert("Success", result.StatusMessage, "OK");
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", result.StatusMessage, "OK");
                            }
                            break;
                        case HttpStatusCode.NotFound:
                            await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid Request", "OK");
                            break;
                        default:
                            await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                            break;
                    }
                }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                }
            }
        }
    }
}
