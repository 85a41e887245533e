/*
 * Collects nationality and profession choices for a transaction step. Focusing either entry opens
 * a ListOfVal modal with a list from the shared TransHomeViewModel and a message key. The
 * MessagingCenter subscriptions made in OnAppearing then write the item sent back under that key
 * into the view model's selection.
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
    public partial class HomeStep3Page : ContentPage
    {
        TransHomeViewModel objViewModel;
        public HomeStep3Page()
        {
            InitializeComponent();
        }

        public HomeStep3Page(TransHomeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            // Kept in a field so the focus handlers and message callbacks can reach the lists and
            // selections.
            objViewModel = viewModel;
        }

        private async void feNation_Focused(object sender, FocusEventArgs e)
        {
            // The loading dialog is disposed once PushModalAsync completes, so it shows only while
            // the modal opens.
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
            // The key must match the string passed to ListOfVal.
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
