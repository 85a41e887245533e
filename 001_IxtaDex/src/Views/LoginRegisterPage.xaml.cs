/*
 * Start page offering login or registration. On each appearance the page passes its name to
 * JSONHelper.SaveUserSave and binds a new RegisterViewModel built with this page's navigation and
 * true.
 */
using IxtaDex.CustomControls;
using IxtaDex.Helpers;
using IxtaDex.PopUps;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginRegisterPage : ContentPage
	{
		RegisterViewModel Model { set { BindingContext = value; } }

        public LoginRegisterPage(string pVideo)
		{
			InitializeComponent();
		}

		async void langChangeButton_Clicked(object sender, EventArgs e)
		{
			// The popup is shown on the main page if it is a NavigationPage, or else on the first
			// page of its navigation stack.
			var currentPage = App.Current.MainPage as NavigationPage ?? App.Current.MainPage.Navigation.NavigationStack.FirstOrDefault() as NavigationPage;
			await currentPage.PushPopupAsync(new LanguageSelectionPopup(this));
		}

		protected async override void OnAppearing()
		{
			await JSONHelper.SaveUserSave("LoginRegisterPage");
			Model = new RegisterViewModel(this.Navigation, true);
			base.OnAppearing();
		}
	}
}
