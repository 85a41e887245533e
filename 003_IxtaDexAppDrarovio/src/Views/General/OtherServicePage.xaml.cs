/*
 * Turns taps on service tiles into navigation, with each tap's string parameter choosing which
 * service page to open.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using IxtaDex.Shared;


using System.Net.Http;
using System.Net.Http.Headers;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherServicePage : ContentPage
    {
        public OtherServicePage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the tap parameter as a string and pushes the matching page; the cast throws if the
        /// event args are not TappedEventArgs, and a parameter matching no case changes nothing.
        /// </summary>
        private async void OnTapped(object sender, EventArgs e)
        {
            switch (Convert.ToString(((TappedEventArgs)e).Parameter))
            {
                case "EmergencyContact":
                    // Pushes onto the app's main page navigation stack, not this page's own, and
                    // builds a new page for each tap, so two quick taps stack two copies.
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new EmergencyContactPage());
                    break;

                case "ConnectedGarages":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new ConnectedGaragesPage());
                    break;

                case "RoadsideAssistance":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new RoadsideAssistancePage());
                    break;

                // Keys match case-sensitively, so the parameter must read exactly "TellaFriend",
                // unlike the page class name.
                case "TellaFriend":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new TellAFriendPage());
                    break;

                case "MedicalNetwork":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new MedicalNetworkPage());
                    break;

                case "InsuranceGlossary":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new InsuranceGlossaryPage());
                    break;

                case "RentaCar":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new RentacarPage());
                    break;

                case "Promotions":
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new PromotionsPage());
                    break;
            }
        }
    }
}
