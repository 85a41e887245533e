/*
 * Lets the user pick a travel destination for a TransTravelViewModel bound to the page. Focusing
 * the destination field opens a modal list picker, and the selected item comes back through a
 * MessagingCenter subscription keyed "SelectedDestination" that stores it on the view model.
 */
using Abs.Controls;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.Views.General;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Shapes;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.Helpers;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPage : ContentPage
    {

        private TransTravelViewModel objViewModel;
        public TravelPage()
        {
            InitializeComponent();
            BindingContext = objViewModel = new TransTravelViewModel();
        }

        /// <summary>
        /// Binds to the caller's view model instead of creating one, so existing travel data and
        /// the destination list carry into this page.
        /// </summary>
        public TravelPage(TransTravelViewModel pTransTravelViewModel)
        {
            InitializeComponent();
            BindingContext = pTransTravelViewModel;
            objViewModel = pTransTravelViewModel;
        }

        private async void fpTrvDestination_Focused(object sender, FocusEventArgs e)
        {

            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The loading dialog is disposed once the modal push completes, not when the
                // picker closes.
                await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstDestination, "SelectedDestination"));
            }



        }
        protected override async void OnAppearing()
        {

            // The key must match the string passed to ListOfVal, or the picked item never reaches
            // the view model.
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedDestination", (obj, s) =>
            {
                objViewModel.SelectedDestination = s;
            });

        }



    }
}
