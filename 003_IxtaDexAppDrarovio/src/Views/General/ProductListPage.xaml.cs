/*
 * Code-behind for a page of product choices that navigates on the application's current main page.
 * Each tap handler pushes a new ProductsHome page, either with no argument or with a fixed string
 * code chosen by the handler. The home-policy handler is the exception: it shows a notice and does
 * not navigate.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        public ProductListPage()
        {
            InitializeComponent();
        }

        private void OnTapped(object sender, EventArgs e)
        {
            // Uses the parameterless ProductsHome constructor, so no code is passed.
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome());
        }

        private void MotorPolicy(object sender, EventArgs e)
        {
            // Passes the code "10"; the other navigating handlers differ only in the code they
            // pass.
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome("10"));
        }

        private void BikerPolicy(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome("11"));
        }

        private void HomePolicy(object sender, EventArgs e)
        {
            // The loading dialog lasts only as long as this using block, which wraps the alert
            // call.
            using (UserDialogs.Instance.Loading("Loading"))
            {
                Application.Current.MainPage.DisplayAlert("Warning", "We want you to have the best digital experience with us You will be able to buy our awesome products through our mobile app soon", "OK");
            }
        }

        private void PleasureBoatPolicy(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome("20"));
        }

        private void TravelPolicy(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome("40"));
        }

        private void DomesticWorkersPolicy(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PushAsync(new ProductsHome("50"));
        }
    }
}
