/*
 * Start-up screen that waits one second after appearing, checks the app's assembly version with
 * the server, and then replaces Application.Current.MainPage with the first real screen. The wait
 * runs on a background task. The version call and the page swap are marshalled to the main thread,
 * because MainPage is changed there.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    public partial class SplashScreen : ContentPage
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
        private  void OpenPage(string pVideo)
        {
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // StartNew with an async lambda returns a Task<Task> that is not awaited, so
            // OnAppearing returns at once and the one-second delay does not hold up the UI.
            System.Threading.Tasks.Task.Factory.StartNew(async () =>
            {
                await System.Threading.Tasks.Task.Delay(1000);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // A version the server no longer supports (status 3) opens the forced update page;
                    // an unreachable server lets the start go on.
                    var version = await Services.ApiHttp.GetEnvelopeAsync<Shared.Models.ApiResponse<string>>("/Api/General/VerifyAPKVersion/" + typeof(App).Assembly.GetName().Version);
                    if (version.Status == 3)
                    {
                        Application.Current.MainPage = new UpdateAppPage();
                        return;
                    }

                    var IsFirstTimeuse = App.Model.IsFirstTimeUser;
                    var IsValidUser = App.Model.IsValidUser;
                    var IsLoggedIn = App.Model.IsLoggedIn;

                    // The checks run in this order: status 3 from the server opens the update page
                    // first, then first-time use opens onboarding, then a valid user goes to PIN
                    // entry, and anyone else lands on login.
                    if (IsFirstTimeuse)
                    {
                        Application.Current.MainPage = new Onboarding.SliderPage();
                    }
                    else if(IsValidUser)
                    {
                       // The stored phone number becomes the user's Stkmno for NewPinPage, and the
                       // NavigationPage wrapper lets that page push further pages.
                       Application.Current.MainPage =new  NavigationPage(new NewPinPage(1, Helpers.CommonConstants.SMS, new Shared.Entities.MobmUser { Stkmno = Helpers.Settings.UserPhoneNumber }));
                    }
                    else
                    {

                        Application.Current.MainPage = new NavigationPage(new LoginPage());
                    }
                });
            });
        }
    }

}
