/*
 * The PIN step of a login for the user passed in. The PIN is checked locally, then posted with the
 * user's Stkmno as the phone number and "PIN" as the message type. A null reply clears the entry
 * and reports an auth failure. An HTTP failure reports that the request could not be processed.
 * Success stores the returned user as LoginData and sets the logged-in flag before the main page
 * is replaced.
 */
using System;
using System.Net.Http;
using Acr.UserDialogs;
using IxtaDex.Helpers;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.WrapEntities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The second step of a login for users who have it set (Intis2fauseryn 1): the user's PIN.
    /// Once the server accepts it the login ends as the code check's does, on the home page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OldPinPage : ContentPage
    {
        readonly MobmUser user;

        public OldPinPage(MobmUser user)
        {
            InitializeComponent();
            this.user = user;
        }

        async void ContinueButton_Clicked(object sender, EventArgs e)
        {
            string pin = pinEntry.Text?.Trim();
            // Only the length is checked here. For example, " 1234 " trims to four characters and
            // passes, "12a4" also passes, and "12345" is refused.
            if (string.IsNullOrEmpty(pin) || pin.Length != 4)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.EnterValidPassword);
                return;
            }

            MobmUser loggedIn;
            try
            {
                // The using block disposes the loading dialog once the request ends, including
                // when it throws.
                using (UserDialogs.Instance.Loading(Properties.Resources.pleasewait, null, null, true, MaskType.Black))
                {
                    var request = new ReqValidateOtp { PhoneNumber = user?.Stkmno, Otp = pin, MsgType = "PIN" };
                    loggedIn = await ApiHttp.PostJsonAsync<MobmUser, ReqValidateOtp>("/api/Account/ValidatePin", request);
                }
            }
            catch (HttpRequestException)
            {
                await UserDialogs.Instance.AlertAsync(AppResources.UnableToProcess);
                return;
            }

            if (loggedIn == null)
            {
                pinEntry.Text = string.Empty;
                await UserDialogs.Instance.AlertAsync(AppResources.AuthFailed);
                return;
            }

            Settings.UserLoggedYn = true;
            Application.Current.Properties["LoginData"] = loggedIn;
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
