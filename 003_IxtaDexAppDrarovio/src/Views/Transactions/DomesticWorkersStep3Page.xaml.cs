/*
 * Lets the user pick a nationality and a profession by opening a modal list page when either field
 * gains focus, then stores the returned item in the shared view model. Each list page gets a
 * message key, and the subscriptions in OnAppearing match those keys to view model properties, so
 * both sides must use identical keys.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.Shared.Models;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkersStep3Page : ContentPage
    {
        /// <summary>
        /// Same object as the BindingContext, kept typed so handlers can read the lists and set
        /// selections.
        /// </summary>
        TransDomesticWorkersViewModel objViewModel;
        public DomesticWorkersStep3Page()
        {
            InitializeComponent();
        }
        public DomesticWorkersStep3Page(TransDomesticWorkersViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            objViewModel = viewModel;
        }

        
        private async void feNation_Focused(object sender, FocusEventArgs e)
        {
            // The loading dialog stays up until the modal push completes, then is disposed.
            using (UserDialogs.Instance.Loading("Loading"))
                await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstNationality, "SelectedNation"));
        }
        private async void feProffesion_Focused(object sender, FocusEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstProffesion, "SelectedProffesion"));
        }

        #region Events
        protected override async void OnAppearing()
        {
            // The sender is ignored; only the DropDownListItem sent under the key is used.
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedNation", (obj, s) =>
            {
                objViewModel.SelectedNationality = s;
            });
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedProffesion", (obj, s) =>
            {
                objViewModel.SelectedProffesion = s;
            });
        }
        #endregion Events
    }
}
