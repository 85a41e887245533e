/*
 * Lets the user choose a worker nationality on this transaction page. Focusing the nationality
 * field opens a modal ListOfVal over LstNationality, tagged "SelectedWorkerNation". The
 * subscription made in OnAppearing receives the chosen DropDownListItem under that name and stores
 * it in SelectedWorkerNationality.
 */
using Abs.Controls;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.PartialViews;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.Shared.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkersStep4Page : ContentPage
    {
        
        /// <summary>
        /// Set only by the view-model constructor, which also makes it the BindingContext, so a
        /// stored selection reaches the bound page.
        /// </summary>
        private TransDomesticWorkersViewModel objViewModel;
        public DomesticWorkersStep4Page()
        {
            InitializeComponent();

        }
        public DomesticWorkersStep4Page(TransDomesticWorkersViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            objViewModel = viewModel;
        }
        private async void feNation_Focused(object sender, FocusEventArgs e)
        {
            // The loading mask is disposed once the modal push finishes.
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                await this.Navigation.PushModalAsync(new ListOfVal(objViewModel.LstNationality, "SelectedWorkerNation"));
            }
        }

        protected override async void OnAppearing()
        {
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedWorkerNation", (obj, s) =>
             {
                 objViewModel.SelectedWorkerNationality = s;
             });
        }

    }
}
