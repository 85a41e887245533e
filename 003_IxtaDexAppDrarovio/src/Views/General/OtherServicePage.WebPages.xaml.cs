/*
 * Handles taps on a service menu page by turning each tapped element's command parameter into a
 * page pushed onto the navigation stack. Emergency contacts, connected garages and roadside
 * assistance open native pages. The other entries open a WebViewPage on a hash route under
 * Helpers.Settings.APIBaseUrl with isHideNav=1. The tell-a-friend route also carries the stored
 * vehicle model and name.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherServicePage : ContentPage
    {
        public OtherServicePage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any background the XAML assigns.
            BackgroundImageSource = "bg_iris_store.jpg";
        }

        public async void OnTapped(object sender, EventArgs e)
        {
            // Haptic feedback runs before the parameter is read, so taps with an unrecognised
            // parameter still vibrate.
            await HapticFeedback.PerformAsync(HapticFeedbackType.LongPress);

            // The sender must be an Element with a tap command parameter set; otherwise the cast
            // yields null or GetValue returns null, and the call throws.
            string commandparam = (sender as Element).GetValue(TapGestureRecognizer.CommandParameterProperty).ToString();
            // A value with no matching case does nothing, and the page stays where it is.
            switch (commandparam)
            {
                case "EmergencyContact": await Navigation.PushAsync(new EmergencyContactPage()); break;
                case "ConnectedGarages": await Navigation.PushAsync(new ConnectedGarageListPage()); break;
                case "RoadsideAssistance": await Navigation.PushAsync(new RoadsideAssistancePage()); break;
                case "TellaFriend":
                    {
                        // The _v value is the current time as a Windows file time, so each tap
                        // builds a distinct URL.
                        string TELLAFRIENDS_URL = string.Concat(Helpers.Settings.APIBaseUrl, "/#/app/tellafriend?isHideNav=1&VehicleModel=", Helpers.Settings.VehicleModel, "&VehicleName=", Helpers.Settings.VehicleName, "&_v=", DateTime.Now.ToFileTime());

                        await Navigation.PushAsync(new WebViewPage(TELLAFRIENDS_URL, "Tell A Friend", false, true));
                    } break;
                case "MedicalNetwork":
                    {
                        string MEDICALNETWORK_URL = $"{Helpers.Settings.APIBaseUrl}/#/app/medical-network?isHideNav=1";

                        await Navigation.PushAsync(new WebViewPage(MEDICALNETWORK_URL, "Medical Network", false, true));
                    }
                    break;

                case "InsuranceGlossary":
                    {
                        string INSURANCEGLOSSARY_URL = $"{Helpers.Settings.APIBaseUrl}/#/app/insurance-glossary?isHideNav=1";

                        await Navigation.PushAsync(new WebViewPage(INSURANCEGLOSSARY_URL, "Insurance Glossary", false, true));
                    }
                    break;

                case "RentaCar":
                    {
                        string RENTACAR_URL = $"{Helpers.Settings.APIBaseUrl}/#/app/rent-car?isHideNav=1";

                        await Navigation.PushAsync(new WebViewPage(RENTACAR_URL, "Rent a Car", false, true));
                    }
                    break;

                case "Promotions":
                    {
                        string PROMOTIONS_URL = $"{Helpers.Settings.APIBaseUrl}/#/app/promotion?isHideNav=1";

                        await Navigation.PushAsync(new WebViewPage(PROMOTIONS_URL, "Promotions", false, true));
                    }
                    break;
            }
        }
    }
}
