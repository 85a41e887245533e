using IxtaDex.Helpers;
using IxtaDex.PopUps;
using IxtaDex.Shared.Entities;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordByMobile : ContentPage
	{
        LoginViewModel Model { set { BindingContext = value; } }
		public ForgotPasswordByMobile()
		{
			InitializeComponent();
		}
	}
}
