/*
 * Builds the forgot-password-by-mobile layout from XAML. Its private Model property only sets the
 * BindingContext to a LoginViewModel.
 */
using IxtaDex.Helpers;
using IxtaDex.Shared.Entities;
using IxtaDex.ViewModels;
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
