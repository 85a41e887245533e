/*
 * Runs the startup version check: it resets the Session user fields, asks the server whether this
 * build is accepted, and then either replaces the main page with a login page or shows a message
 * and ends the process. Connection failures, timeouts, a 404 and any other non-OK status all end
 * the app with exit code 1 after the user dismisses an alert.
 */
using System;
using System.Net;
using System.Net.Http;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.Helpers;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.AppEntities;
using Xamarin.Forms;
using Xamarin.Essentials;
namespace IxtaDex.App.Drarovio.ViewModels
{
    public class SplashScreenViewModel : BaseViewModel
    {

        /// <summary>
        /// Being async void, the check cannot be awaited by its caller; it carries on by itself
        /// after the first await.
        /// </summary>
        public async void VerifyAPKVersion()
        {
            // Session is cleared before any network call, so no earlier user's identity carries
            // over to the login page.
            Session.Language = "ENG";
            Session.UserId = string.Empty;
            Session.UserName = string.Empty;
            Session.EmailAddress = string.Empty;
            Session.MobileNo = string.Empty;            

            using (UserDialogs.Instance.Loading("Loading"))
            {                
                HttpResponseMessage response;
                try
                {
                    // Only transport failures and timeouts are caught here; any HTTP status that
                    // comes back is handled by the switch below.
                    response = await _httpClient.GetAsync("/Api/General/VerifyAPKVersion/3");
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert("Connection Failure",
                        "Unable to establish connection with the Server", "OK");
                    // Exit runs only after the alert is dismissed, because DisplayAlert is awaited
                    // first.
                    Environment.Exit(1);
                    return;
                }
                // The using block disposes the response on every path out of the switch.
                using (var responseMessage = response)
                {
                    switch (responseMessage.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            ApiResponse<string> objLoginResp =
                                await JsonHelper.ConvertToObjectAsync<ApiResponse<string>>(responseMessage);
                            
                            // Status 1 goes straight to login, 2 shows the server's message and
                            // then goes to login, and 3 shows the message and exits; any other
                            // status leaves the current page in place.
                            if (objLoginResp.Status == 1)
                            {
                                Application.Current.MainPage = new NavigationPage(new LoginPage());
                            }
                            if (objLoginResp.Status == 2)
                            {
                                await Application.Current.MainPage.DisplayAlert("Error",
                                objLoginResp.StatusMessage, "OK");
                                Application.Current.MainPage = new NavigationPage(new LoginPage());
                            }
                            if (objLoginResp.Status == 3)
                            {
                                await Application.Current.MainPage.DisplayAlert("Error",
                                objLoginResp.StatusMessage, "OK");
                                Environment.Exit(1);
                                return;
                            }
                            break;
                        case HttpStatusCode.NotFound:
                            await Application.Current.MainPage.DisplayAlert("Not Available",
                                "Connection Failure", "OK");
                            Environment.Exit(1);
                            return;
                        default:
                            await Application.Current.MainPage.DisplayAlert("Connection Failure",
                                "Unable to establish connection with the Server", "OK");
                            Environment.Exit(1);
                            break;
                    }
                    return;
                }
            }
        }
    }
}
