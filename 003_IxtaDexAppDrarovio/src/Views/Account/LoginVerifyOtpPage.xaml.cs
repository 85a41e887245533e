/*
 * Code-behind for a one-time-code login step: it binds the page to the shared login view model and
 * moves keyboard focus between digit boxes as each is filled.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginVerifyOtpPage : ContentPage
	{
		public LoginVerifyOtpPage(LoginViewModel pLoginViewModel)
		{
			InitializeComponent();
			BindingContext = pLoginViewModel;
		}

		#region Event
		private void Otp_TextChanged(object sender, TextChangedEventArgs e)
		{
			var entry = sender as Abs.Controls.FlexEntry;

			// Focus moves only when a box holds exactly one character, so clearing a box leaves
			// focus where it is.
			if (entry.Text.Length == 1)
			{
				// All the boxes share this handler, and each one's AutomationId tells which raised
				// the event.
				switch (entry.AutomationId)
				{
					case "1":
						feOtp2.Focus();
						break;

					case "2":
						feOtp3.Focus();
						break;

					case "3":
						feOtp4.Focus();
						break;

					case "4":
						feOtp2.Focus();
						break;

				}

			}
		}

        #endregion
    }
}
