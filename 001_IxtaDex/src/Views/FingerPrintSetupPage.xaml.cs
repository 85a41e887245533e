/*
 * Lets a user who is finishing registration turn on fingerprint sign-in or skip it. Both paths end
 * by making a NavigationPage around HomePage, with a transparent bar, the app's main page.
 * Continue relies on a RegisterViewModel already being the BindingContext, for example one set
 * through the public Model setter. It sets the fingerprint flag on that model's registration
 * object and rebuilds the model around the same object.
 */
using System;
using IxtaDex.Shared.Entities;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Helpers;

namespace IxtaDex.Views
{	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FingerPrintSetupPage : ContentPage
	{
		MobmUser currentUser;
        public RegisterViewModel Model { set { BindingContext = value; } }
        public FingerPrintSetupPage (MobmUser user)
		{
			if(user != null)
			{
				currentUser = user;

			}
			InitializeComponent ();
		}
       

        private void Skip_Button_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePage()) { BarBackgroundColor = Color.Transparent, BackgroundColor = Color.Transparent, BarTextColor = Color.White, };
        }

		private async void ContinueButton_Clicked(object sender, EventArgs e)
		{
            ((RegisterViewModel)BindingContext).RegistrationObj.ENABLE_FINGERPRINT_TYPE = "Y";
            Model = new RegisterViewModel(Navigation, ((RegisterViewModel)BindingContext).RegistrationObj);
            // The main page is replaced only when RegisterNewUser reports success. On failure the
            // user stays on this page.
            var isRegSuccess = await ((RegisterViewModel)BindingContext).RegisterNewUser();
            if (!isRegSuccess)
                return;
            Application.Current.MainPage = new NavigationPage(new HomePage()) { BarBackgroundColor = Color.Transparent, BackgroundColor = Color.Transparent, BarTextColor = Color.White, };
        }
	}
}
