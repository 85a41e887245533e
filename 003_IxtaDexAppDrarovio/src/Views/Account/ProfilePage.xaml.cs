using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
	/// <summary>
	/// The signed-in user's profile: details from the server, identity dates from the CRM and the
	/// fingerprint sign-in switch.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfilePage : ContentPage
	{
		public ProfilePage()
		{
			InitializeComponent();
			// The view model loads the profile in its constructor, so UsrMyprofile, AssrDob,
			// QidExpdt and varFingerPrintIsEnabled are filled when the bindings first read them.
			BindingContext = new ProfileViewModel();
		}
	}
}
