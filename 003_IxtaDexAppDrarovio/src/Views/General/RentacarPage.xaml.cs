/*
 * Lists rent-a-car branch locations and lets the user open a branch on a map or call it. Each time
 * the page appears, the view model fetches locations of type "RENT_CAR" and the list view is bound
 * to them. The Locate button and a tap on a list item both find the chosen LocCode in
 * model.Locations. They then build a pin for every RENT_CAR entry and push a map page centred on
 * the chosen branch. The handlers read the view model back from BindingContext, so it must stay
 * the same OfficeBranchViewModel set in the constructor.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RentacarPage : ContentPage
    {
        /// <summary>
        /// Shared by all handlers; the click and tap handlers overwrite it with BindingContext
        /// before reading Locations.
        /// </summary>
        OfficeBranchViewModel model;
        public RentacarPage()
        {
            InitializeComponent();
            model = new OfficeBranchViewModel();
            BindingContext = model;
        }

        /// <summary>
        /// Being async void, this returns at the await, so a handler that runs before the fetch
        /// finishes reads whatever Locations held before.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            // The fetch runs again on every appearance, including when the user comes back from
            // the map page.
            model.Locations = await model.FetchLocations("RENT_CAR");
            ClvLocation.ItemsSource = model.Locations;
        }

        private void Locate_Clicked(object sender, EventArgs e)
        {
            // The dialog closes when this block ends. PushAsync below is not awaited, so the
            // dialog is gone right after navigation starts.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                var Button = sender as FlexButton;
                if (Button != null)
                {

                    //Get the LocCode of the Rent a Car branch location
                    var varLocCode = Button.CommandParameter as string;
                    if (!string.IsNullOrEmpty(varLocCode))
                    {
                        model = BindingContext as OfficeBranchViewModel;

                        //******* To Locate list bracnh locations and rent a car location in Maps
                        var varRentACarLoc = model.Locations.Where(x => x.LocCode == varLocCode && x.LocType == "RENT_CAR").FirstOrDefault(); ;
                        // If no entry has both this LocCode and LocType "RENT_CAR", no map page
                        // is opened.
                        if (varRentACarLoc != null)
                        {
                            //Create list bracnh locations as list of pins

                            var Pins = model.Locations.Where(x => x.LocType == "RENT_CAR").
                             Select(y => new Pin()
                             {
                                 Type = PinType.Place,
                                 Label = (string.IsNullOrEmpty(y.LocTitle)) ? "BRANCH" + varLocCode : y.LocTitle,
                                 Position = new Position(Convert.ToDouble(y.LocLatitude), Convert.ToDouble(y.LocLongitude))
                             }).ToList();
                            // The map is centred on the chosen branch and shows a region 0.01
                            // degrees of latitude by 0.01 degrees of longitude.
                            var ResultMap = new MapSpan(new Position(Convert.ToDouble(varRentACarLoc.LocLatitude), Convert.ToDouble(varRentACarLoc.LocLongitude)), 0.01, 0.01);

                            //Load the Maps Page
                            Application.Current.MainPage.Navigation.PushAsync(new LocateInMapsPage(Pins, ResultMap));
                        }
                    }


                }
            }
        }

        private void Call_Clicked(object sender, EventArgs e)
        {
            // The template binds this button's CommandParameter to LocPhone.
            var varLocPhone = (sender as FlexButton)?.CommandParameter as string;
            // A null or empty LocPhone places no call.
            if (!string.IsNullOrEmpty(varLocPhone))
                GeneralCustomHelper.PlacePhoneCall(varLocPhone);
        }

        void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            // The direct cast throws if the event args are not TappedEventArgs.
            var args = (TappedEventArgs)e;     //to pass the LocCode as a parameter
            // Convert.ToString turns a null parameter into an empty string, so the check below
            // also skips null.
            var varLocCode = Convert.ToString(args.Parameter);

            if (!string.IsNullOrEmpty(varLocCode))
            {
                model = BindingContext as OfficeBranchViewModel;
                // Same lookup and map building as Locate_Clicked, but without the loading dialog.
                var varRentACarLoc = model.Locations.Where(x => x.LocCode == varLocCode && x.LocType == "RENT_CAR").FirstOrDefault(); ;
                if (varRentACarLoc != null)
                {
                    //Create list bracnh locations as list of pins

                    var Pins = model.Locations.Where(x => x.LocType == "RENT_CAR").
                     Select(y => new Pin()
                     {
                         Type = PinType.Place,
                         Label = (string.IsNullOrEmpty(y.LocTitle)) ? "BRANCH" + varLocCode : y.LocTitle,
                         Position = new Position(Convert.ToDouble(y.LocLatitude), Convert.ToDouble(y.LocLongitude))
                     }).ToList();
                    var ResultMap = new MapSpan(new Position(Convert.ToDouble(varRentACarLoc.LocLatitude), Convert.ToDouble(varRentACarLoc.LocLongitude)), 0.01, 0.01);

                    //Load the Maps Page
                    Application.Current.MainPage.Navigation.PushAsync(new LocateInMapsPage(Pins, ResultMap));
                }
            }
        }
    }
}
