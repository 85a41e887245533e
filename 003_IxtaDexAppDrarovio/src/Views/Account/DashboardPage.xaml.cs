/*
 * Shows the account dashboard with a DashboardViewModel as its binding context, and turns taps and
 * clicks into navigation by pushing new pages onto Application.Current.MainPage's navigation
 * stack. Product and service tiles pass a string through the gesture's parameter, and the handlers
 * choose the page to open from it. Each time the page appears it reloads dashboard data and then
 * active policies, in that order. Policy buttons pass a numeric id to the view model, and the
 * hardware back button is swallowed.
 */
namespace IxtaDex.App.Drarovio.Views.Account
{
    using IxtaDex.App.Drarovio.ViewModels;
    using IxtaDex.App.Drarovio.Views.General;
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// Same instance as BindingContext, kept typed so handlers can call view model methods
        /// directly.
        /// </summary>
        private DashboardViewModel model;

        public DashboardPage()
        {
            InitializeComponent();
            BindingContext = model = new DashboardViewModel();
        }

        private void On_ProductTapped(object sender, EventArgs e)
        {
            // The event must come from a TapGestureRecognizer; any other EventArgs makes this cast
            // throw InvalidCastException.
            TappedEventArgs tapped = (TappedEventArgs)e;
            string productCode = Convert.ToString(tapped.Parameter);
            
            // Code "30" only shows an alert and never navigates; every other code, including an
            // empty one from a null parameter, opens ProductsHome.
            if (productCode == "30")
            {
                Application.Current.MainPage.DisplayAlert("Information", "We want you to have the best digital experience with us You will be able to buy our awesome products through our mobile app soon", "OK");
            }
            else
            {
                Application.Current.MainPage.Navigation.PushAsync(new ProductsHome(productCode));
            }
        }

        private void On_ProductsAll(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ProductListPage());
        }

        private void On_ServiceAll(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new OtherServicePage());
        }
        private void On_ServiceItem(object sender, EventArgs e)
        {
            TappedEventArgs tapped = (TappedEventArgs)e;
            string SelectedService = Convert.ToString(tapped.Parameter);

            // Matching is exact and case-sensitive; an unlisted value does nothing.
            switch (SelectedService)
            {
                case "EmergencyContact":
                    Application.Current.MainPage.Navigation.PushAsync(new EmergencyContactPage());
                    break;
                case "ConnectedGarages":
                    Application.Current.MainPage.Navigation.PushAsync(new ConnectedGaragesPage());
                    break;
                case "RoadsideAssistance":
                    Application.Current.MainPage.Navigation.PushAsync(new RoadsideAssistancePage());
                    break;
                case "TellaFriend":
                    Application.Current.MainPage.Navigation.PushAsync(new TellAFriendPage());
                    break;
                case "MedicalNetwork":
                    Application.Current.MainPage.Navigation.PushAsync(new MedicalNetworkPage());
                    break;
                case "InsuranceGlossary":
                    Application.Current.MainPage.Navigation.PushAsync(new InsuranceGlossaryPage());
                    break;
                case "RentaCar":
                    Application.Current.MainPage.Navigation.PushAsync(new RentacarPage());
                    break;
                case "Promotions":
                    Application.Current.MainPage.Navigation.PushAsync(new PromotionsPage());
                    break;

            }
        }

        /// <summary>
        /// Runs on every appearance, so data reloads after returning from a pushed page; the policy
        /// fetch starts only after the dashboard load finishes.
        /// </summary>
        protected override async void OnAppearing()
        {
            await this.model.DashLoadAsync();

            await this.model.FnGetActivePolicies();
        }

        private async void View_ClickedAsync(object sender, EventArgs e)
        {
            var methodSender = sender as Button;
            // The sender must be a Button; a null or empty parameter skips the fetch, while
            // non-numeric text makes Convert.ToInt64 throw FormatException.
            if (!string.IsNullOrEmpty(Convert.ToString(methodSender.CommandParameter)))
            {
                var policyId = Convert.ToInt64(methodSender.CommandParameter);

                await this.model.FetchPolicyDetails(policyId);
            }
        }

        private async void ViewProducts_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ProductListPage());
        }

        private async void ViewServices_Clicked(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushAsync(new OtherServicePage());
        }

        /// <summary>
        /// Returning true consumes the back press, so the dashboard cannot be popped with the back
        /// button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
