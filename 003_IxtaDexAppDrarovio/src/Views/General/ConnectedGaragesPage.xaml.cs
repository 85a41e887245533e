/*
 * Lists garage locations and lets the user phone one or open a map centred on one. The constructor
 * creates the view model and makes it the binding context. Each time the page appears, the view
 * model is refilled with "NW_GARAGE" locations, which are also set directly as ClvLocation's
 * items. The two button handlers read a phone number or location code from the tapped FlexButton's
 * CommandParameter while a loading dialog is shown.
 */
using Acr.UserDialogs;
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using Page = Xamarin.Forms.Page;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConnectedGaragesPage : ContentPage
    {
        OfficeBranchViewModel model;

        public ConnectedGaragesPage()
        {
            InitializeComponent();
            model = new OfficeBranchViewModel();
            BindingContext = model;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so returning from the map page fetches the list again.
            model.Locations = await model.FetchLocations("NW_GARAGE");
            ClvLocation.ItemsSource = model.Locations;
        }

        private void Call_Clicked(object sender, EventArgs e)
        {
            // The loading dialog stays up only until this synchronous block ends and the using
            // statement disposes it.
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                if (sender is FlexButton button)
                {
                    var varLocPhone = button.CommandParameter as string;
                    // A null or empty number does nothing.
                    if (!string.IsNullOrEmpty(varLocPhone))
                    {
                        GeneralCustomHelper.PlacePhoneCall(varLocPhone);
                    }
                }
            }
        }

        private void Locate_Clicked(object sender, EventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                if (sender is FlexButton button)
                {
                    var varLocCode = button.CommandParameter as string;
                    if (!string.IsNullOrEmpty(varLocCode))
                    {
                        model = BindingContext as OfficeBranchViewModel;
                        // A code that matches no garage leaves selectedLocation null, so nothing
                        // happens.
                        var selectedLocation = model.Locations.Where(x => x.LocCode == varLocCode && x.LocType == "NW_GARAGE").FirstOrDefault();

                        if (selectedLocation != null)
                        {
                            // Every garage gets a pin, not just the tapped one. An untitled garage
                            // with code "12" is labelled "BRANCH12".
                            var pinList = model.Locations.Where(x => x.LocType == "NW_GARAGE").Select(y => new Pin
                            {
                                Type = PinType.Place,
                                Label = string.IsNullOrEmpty(y.LocTitle) ? "BRANCH" + y.LocCode : y.LocTitle,
                                Position = new Position(Convert.ToDouble(y.LocLatitude), Convert.ToDouble(y.LocLongitude))
                            }).ToList();
                            // Centres the map on the tapped garage, spanning 0.01 degrees of
                            // latitude and of longitude.
                            Xamarin.Forms.Maps.MapSpan mapSpan = new Xamarin.Forms.Maps.MapSpan(new Position(Convert.ToDouble(selectedLocation.LocLatitude), Convert.ToDouble(selectedLocation.LocLongitude)), 0.01, 0.01);
                            // PushAsync is not awaited, so the loading dialog closes as soon as
                            // navigation starts.
                            Application.Current.MainPage.Navigation.PushAsync(new LocateInMapsPage(pinList, mapSpan));

                        }
                    }
                }
            }
        }
    }
}
