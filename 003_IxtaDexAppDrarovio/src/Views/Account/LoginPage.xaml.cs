using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
	/// <summary>
	/// Sign-in page: Qatar ID and one-time password, fingerprint sign-in, registration and the
	/// guest entry.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
		public LoginPage()
		{
			InitializeComponent();
			// Supplies UserLogin.CivilId, CmdGenerateOTP, CmdVerifyFingerPrint, CmdRegister and
			// CmdQuickIns to the XAML bindings; the same view model goes on to LoginVerifyOtpPage.
			BindingContext = new LoginViewModel();
		}
	}
}
