/*
 * Home screen. Each appearance passes the page name to JSONHelper.SaveUserSave and binds a new
 * HomeViewModel using this page's navigation. The find-policy button depends on the insurance host
 * of the first App.CHCEntities entry.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using IxtaDex.Helpers;
using IxtaDex.ViewModels;
using IxtaDex.PopUps;

namespace IxtaDex.Views
{
	public partial class HomePage : ContentPage
	{
        public HomePage()
        {
            InitializeComponent();
        }

		protected async override void OnAppearing()
		{
			await JSONHelper.SaveUserSave("HomePage");
			this.BindingContext = new HomeViewModel(this.Navigation);
			base.OnAppearing();
		}

		async void FindNewPolicyButton_Clicked(object sender, EventArgs e)
		{
            // A null or empty host opens SetInsuranceHostPopup. Otherwise the whole main page is
            // replaced by FindInsurancePolicyPage in a transparent NavigationPage.
            if (string.IsNullOrEmpty(App.CHCEntities.Select(obj => obj.InsuranceHost).First()))
            {
                // The popup is hosted on the main page if it is a NavigationPage. Otherwise it
                // uses the first page on the main page's navigation stack, cast to a
                // NavigationPage.
                var currentPage = App.Current.MainPage as NavigationPage ??App.Current.MainPage.Navigation.NavigationStack.FirstOrDefault() as NavigationPage;
                await currentPage.PushPopupAsync(new SetInsuranceHostPopup());
            }
            else
            {
                App.Current.MainPage = new NavigationPage(new FindInsurancePolicyPage())
                {
                    BarBackgroundColor = Color.Transparent,
                    BackgroundColor = Color.Transparent,
                    BarTextColor = Color.White,
                };
            }
        }
    }
}
