/*
 * Binds a RegisterViewModel built with true as its second argument and gives it the InsuranceHost
 * of the first App.CHCEntities entry. First throws InvalidOperationException when that collection
 * is empty, so it must be filled before this page is built.
 */
using IxtaDex.Shared.Entities;
using IxtaDex.ViewModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForgotPasswordPage : ContentPage
	{
        RegisterViewModel Model { set { BindingContext = value; } }
		public ForgotPasswordPage(string countryCode, string phoneNo, string email)
		{
			InitializeComponent();
            Model = new RegisterViewModel(Navigation, true);
            ((RegisterViewModel)BindingContext).InsuranceHost = App.CHCEntities.Select(obj => obj.InsuranceHost).First();
		}
		protected override void OnAppearing()
        {
            base.OnAppearing();
        }
	}
}
