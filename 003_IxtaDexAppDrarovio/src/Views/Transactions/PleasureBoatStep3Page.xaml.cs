/*
 * Focusing the nationality or profession field opens a modal ListOfVal page with that list and a
 * message name. Messages under those names, subscribed when the page appears, carry a
 * DropDownListItem that becomes the view model's selected value.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PleasureBoatStep3Page : ContentPage
    {
        /// <summary>
        /// Same object as BindingContext, kept typed so the handlers can read its lists and set its
        /// selections.
        /// </summary>
        private PleasureBoatViewModel objViewModel;
        public PleasureBoatStep3Page()
        {
            InitializeComponent();
        }   
        public PleasureBoatStep3Page(PleasureBoatViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            objViewModel = viewModel;
        }

        private async void feNation_Focused(object sender, FocusEventArgs e)
        {
            // The loading dialog stays up only while the modal push is awaited; leaving the using
            // block disposes and hides it.
            using (UserDialogs.Instance.Loading("Loading"))
            {
                await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstNationality, "SelectedNation"));
            }
        }

        private async void feProffesion_Focused(object sender, FocusEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstProffesion, "SelectedProffesion"));
            }
        }

        protected override async void OnAppearing()
        {
            // This key must match the message name passed to ListOfVal in feNation_Focused.
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedNation", (obj, s) =>
            {
                objViewModel.SelectedNationality = s;
            });

            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedProffesion", (obj, s) =>
            {
                objViewModel.SelectedProffesion = s;
            });
        }
    }
}
