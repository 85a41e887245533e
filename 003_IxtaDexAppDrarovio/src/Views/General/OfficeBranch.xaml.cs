/*
 * Shows a list of branch locations and lets the user phone a branch or open the device maps app at
 * it. OnAppearing fetches the "BRANCH" locations, stores them on the view model and binds them to
 * the list. Each button handler reads a string from the tapped FlexButton's CommandParameter.
 * Locate_Clicked searches model.Locations, so it relies on OnAppearing having filled that list
 * first.
 */
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OfficeBranch : ContentPage
    {
        /// <summary>
        /// Set in the constructor, used as BindingContext, and read again from BindingContext in
        /// Locate_Clicked.
        /// </summary>
        OfficeBranchViewModel model;

        public OfficeBranch()
        {
            InitializeComponent();

            model = new OfficeBranchViewModel();

            BindingContext = model;
        }

        /// <summary>
        /// Runs on every appearance, so the list is refetched whenever the user returns to this
        /// page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // The loading overlay is disposed when the using block ends, so it stays visible until
            // the awaited fetch completes.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, Acr.UserDialogs.MaskType.Black))
            {
                var locations = await model.FetchLocations("BRANCH");

                // Kept on the view model because Locate_Clicked looks up coordinates there, not in
                // the list's ItemsSource.
                model.Locations = locations;

                ClvLocation.ItemsSource = locations;
            }
        }

        private void Call_Clicked(object sender, EventArgs e)
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, Acr.UserDialogs.MaskType.Black))
            {
                if (sender is Abs.Controls.FlexButton btn)
                {
                    // A parameter that is not a string becomes null, and then no call is placed.
                    var varPhoneNumber = btn.CommandParameter as string;

                    if (!string.IsNullOrEmpty(varPhoneNumber))
                    {
                        GeneralCustomHelper.PlacePhoneCall(varPhoneNumber);
                    }
                }
            }
        }

        private void Locate_Clicked(object sender, EventArgs e)
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, Acr.UserDialogs.MaskType.Black))
            {
                if (sender is Abs.Controls.FlexButton btn)
                {
                    var varLocCode = btn.CommandParameter as string;

                    if (!string.IsNullOrEmpty(varLocCode))
                    {
                        model = BindingContext as OfficeBranchViewModel;

                        // Matches both the code and the "BRANCH" type; a null result selects the
                        // fixed fallback coordinates below.
                        var varLocation = model.Locations.Where(x => x.LocCode == varLocCode && x.LocType == "BRANCH").FirstOrDefault();

                        var pins = model.Locations.Where(x => x.LocType == "BRANCH").Select(y => new Pin
                        {
                            Type = PinType.Place,
                            Label = string.IsNullOrEmpty(y.LocTitle) ? "BRANCH" + varLocCode : y.LocTitle,
                            Position = new Position(Convert.ToDouble(y.LocLatitude), Convert.ToDouble(y.LocLongitude))
                        }).ToList();

                        // Launch and preselect this location
                        var location = varLocation != null
                            ? new Location(Convert.ToDouble(varLocation.LocLatitude), Convert.ToDouble(varLocation.LocLongitude))
                            : new Location(47.645160, -122.1306032);
                        var options = new MapLaunchOptions { NavigationMode = NavigationMode.Driving };

                        // Not awaited, so the loading overlay closes as soon as the launch has
                        // started.
                        Xamarin.Essentials.Map.OpenAsync(location, options);
                    }
                }
            }
        }
    }
}
