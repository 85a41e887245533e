/*
 * Drives sign-in by QID plus one-time code, by fingerprint, through registration, or as a guest.
 * OnOTP requests a code for UserLogin.CivilId and pushes the code-entry page with this same view
 * model, so the four digit fields bound there feed OnLogin, which joins them into the code and
 * posts to AuthenticateUser. The fingerprint path posts to the same endpoint using the id saved in
 * secure storage. A successful reply fills Session and replaces the main page with the logged-in
 * master page, while QuickIns blanks the user fields in Session.
 */
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        public Dictionary<string,bool> LstValidations { get; set; }
        /// <summary>
        /// Each field holds one digit of the code, and OnLogin joins them in order 1 to 4:
        /// "1","2","3","4" gives "1234", and a null or empty field drops out, so "1",null,"3","4"
        /// gives "134".
        /// </summary>
        public String varOtp1 { get; set; }
        public String varOtp2 { get; set; }
        public String varOtp3 { get; set; }
        public String varOtp4 { get; set; } 
        public ICommand CmdLogin { get; protected set; }
        public ICommand CmdRegister { get; protected set; }
        public ICommand CmdGenerateOTP { get; protected set; }
        public ICommand CmdVerifyFingerPrint { get; protected set; }
        public ICommand CmdQuickIns { get; protected set; }

        /// <summary>
        /// One request object is reused across calls: the CivilId set before OnOTP is still there
        /// for OnLogin, and each login path overwrites IsFingerPrintEnabled before sending.
        /// </summary>
        private UserAuthenticationRequest userLogin;
        public UserAuthenticationRequest UserLogin
        {
            get { return userLogin; }
            set { userLogin = value; }
        }
        public LoginViewModel()
        {
            CmdLogin = new Command(OnLogin);
            LstValidations = new Dictionary<string, bool>();
            CmdRegister = new Command(OnRegister);
            CmdGenerateOTP = new Command(OnOTP);
            CmdQuickIns = new Command(QuickIns);
            CmdVerifyFingerPrint = new Command(OnVerifyFingerPrint);
            userLogin = new UserAuthenticationRequest();
        }

        /// <summary>
        /// Guest entry: the user's id, name, email and mobile in Session are blanked before the
        /// product list is pushed.
        /// </summary>
        private async void QuickIns()
        {
            Session.UserId = string.Empty;
            Session.UserName = string.Empty;
            Session.EmailAddress = string.Empty;
            Session.MobileNo = string.Empty;

            await App.Current.MainPage.Navigation.PushAsync(new ProductListPage());
        }

        /// <summary>
        /// Nothing is sent unless the device reports biometrics available and the scan succeeds;
        /// otherwise an alert is shown.
        /// </summary>
        private async void OnVerifyFingerPrint(object obj)
        {

            // Passing false asks whether biometrics alone are available, without alternative
            // authentication.
            var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

            if (!isAvailable)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Biometric authentication is not available or is not configured.", "OK");
                return;
            }

            var request = new AuthenticationRequestConfiguration("Authentication", "Authenticating your biometric Access");
           
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);

            if (result.Authenticated)
            {
                userLogin.IsFingerPrintEnabled = "Y";
                // The value stored under "UserID" in secure storage is sent as both CivilId and
                // LoginId; if nothing is stored, both become null.
                userLogin.CivilId = await SecureStorage.GetAsync("UserID");
                userLogin.LoginId = await SecureStorage.GetAsync("UserID");
                using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/User/AuthenticateUser", userLogin))
                {
                    var httpStatusCode = responseMessage.StatusCode;
                    // Same mapping as the other calls: a 200 is parsed and the body's Status
                    // decides success, a 404 reports an invalid id or password, and any other code
                    // reports a connection failure.
                    switch (httpStatusCode)
                    {
                        case HttpStatusCode.OK:

                            var response1 = await JsonHelper.ConvertToObjectAsync<ApiResponse<UserAuthenticationResponse>>(responseMessage);
                            if (response1.Status == 1)
                            {
                                // Session takes the user and token from the reply, and the
                                // language is set to ENG on every login.
                                Session.UserId = response1.Data.User.UserId;
                                Session.ApiAuthToken = response1.Data.AuthToken;
                                Session.Language = "ENG";
                                Session.UserName = response1.Data.User.UserName;
                                Session.EmailAddress = response1.Data.User.UserEmail;
                                Session.MobileNo = response1.Data.User.UserMobile;
                                // Replacing MainPage instead of pushing drops the login pages from
                                // navigation, so back cannot return to them.
                                Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
                                Toast(response1.StatusMessage);
                            }
                            else
                                await Application.Current.MainPage.DisplayAlert("Error", response1.StatusMessage, "OK");
                            break;

                        case HttpStatusCode.NotFound:
                            await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid User Id/ Password", "OK");
                            break;
                        default:
                            await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                            break;
                    }
                    await Application.Current.MainPage.DisplayAlert("Success", "Authentication succeeded", "OK");
                }
            }
            else
            {
              
                await Application.Current.MainPage.DisplayAlert("Error", "Authentication failed", "OK");
            }
        }

        /// <summary>
        /// An empty UserLogin.CivilId stops here with an alert, before any request is made.
        /// </summary>
        private async void OnOTP(object obj)
        {

           

            if (string.IsNullOrEmpty(UserLogin.CivilId))
            {
                ShowAlert("QID is mandatory");
                return;
            }
            var sampledata = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(userLogin), Encoding.UTF8, "application/json");
            // The whole UserLogin object is posted; a 200 with Status 1 opens the code-entry page,
            // and any other result shows an alert and stays on the current page.
            using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/User/GenerateUserOTP", userLogin))
            {
                var httpStatusCode = responseMessage.StatusCode;
                switch (httpStatusCode)
                {
                    case HttpStatusCode.OK:

                        var response1 = await JsonHelper.ConvertToObjectAsync<ApiResponse<UserAuthenticationResponse>>(responseMessage);                        
                        if (response1.Status == 1)
                        {
                            // The verification page receives this instance, so the digits typed
                            // there and the CivilId already entered stay together for OnLogin.
                            await App.Current.MainPage.Navigation.PushAsync(new LoginVerifyOtpPage(this));
                        }
                        else
                            await Application.Current.MainPage.DisplayAlert("Error", response1.StatusMessage, "OK");
                        break;

                    case HttpStatusCode.NotFound:
                        await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid User Id/ Password", "OK");
                        break;
                    default:
                        await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                        break;
                }
            }
        }

        /// <summary>
        /// Replaces the whole navigation stack with the registration page instead of pushing it.
        /// </summary>
        private void OnRegister(object obj)
        {
            Application.Current.MainPage = new NavigationPage(new RegisterPage());
        }

        /// <summary>
        /// Code login runs under a loading overlay; here any exception, such as a failed connection
        /// or an unreadable body, ends in the connection-failure alert.
        /// </summary>
        private async void OnLogin(object obj)
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                // Rebuilt on every attempt, so edited digits replace the previous code.
                userLogin.LoginOtp = varOtp1 + varOtp2 + varOtp3 + varOtp4;
                // Marks the request as a code login, replacing a "Y" that an earlier fingerprint
                // attempt left on this shared object.
                userLogin.IsFingerPrintEnabled = "N";
                try
                {
                using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/User/AuthenticateUser", userLogin))
                {
                    var httpStatusCode = responseMessage.StatusCode;
                    switch (httpStatusCode)
                    {
                        case HttpStatusCode.OK:

                            var response1 = await JsonHelper.ConvertToObjectAsync<ApiResponse<UserAuthenticationResponse>>(responseMessage);
                            if (response1.Status == 1)
                            {
                                Session.UserId = response1.Data.User.UserId;
                                Session.ApiAuthToken = response1.Data.AuthToken;
                                Session.Language = "ENG";
                                Session.UserName = response1.Data.User.UserName;
                                Session.EmailAddress = response1.Data.User.UserEmail;
                                Session.MobileNo = response1.Data.User.UserMobile;
                                Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
                                Toast(response1.StatusMessage);
                            }
                            else
                                await Application.Current.MainPage.DisplayAlert("Error", response1.StatusMessage, "OK");
                            break;

                        case HttpStatusCode.NotFound:
                            await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid User Id/ Password", "OK");
                            break;
                        default:
                            await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                            break;
                    }
                }
                }
                catch (Exception)
                {
                    await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                }
            }
        }

    }
}
