using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
	/// <summary>
	/// Sign-up page: name, Qatar ID, e-mail and mobile number go into RegisterViewModel.UsrRegister.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RegisterPage : ContentPage
	{
		public RegisterPage()
		{
			InitializeComponent();
			// Supplies UsrRegister, cmdRegister and CmdLogin to the XAML bindings.
			BindingContext = new RegisterViewModel();
		}
	}
}
