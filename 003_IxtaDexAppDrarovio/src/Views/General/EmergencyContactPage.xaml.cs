/*
 * Turns taps on the page's call controls into phone calls: each tap's parameter is matched against
 * fixed keys, and the matching number is passed to GeneralCustomHelper.PlacePhoneCall.
 */
using System;
using IxtaDex.App.Drarovio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmergencyContactPage : ContentPage
    {
        public EmergencyContactPage()
        {
            InitializeComponent();
        }

        private void OnCall_Tapped(object sender, System.EventArgs e)
        {
            // Convert.ToString turns a null Parameter into an empty string, so the check below
            // skips it; an argument that isn't TappedEventArgs throws on the cast.
            string tapTarget = Convert.ToString(((TappedEventArgs)e).Parameter);
            if (!string.IsNullOrEmpty(tapTarget))
            {
                switch (tapTarget)
                {
                    case "CALL_POLICE":
                        GeneralCustomHelper.PlacePhoneCall("999");
                        break;
                    case "CALL_FIRE":
                        GeneralCustomHelper.PlacePhoneCall("615");
                        break;
                    case "CALL_AMBULANCE":
                        GeneralCustomHelper.PlacePhoneCall("100");
                        break;
                    // Unrecognised keys are ignored, and no call is placed.
                    default:
                        break;
                }
            }
        }
    }
}
