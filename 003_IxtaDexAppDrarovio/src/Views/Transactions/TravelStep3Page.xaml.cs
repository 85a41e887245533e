/*
 * Third travel-transaction page: focusing the nationality or profession entry opens a modal
 * ListOfVal picker over the matching view-model list. OnAppearing subscribes to messages under the
 * same keys and writes any DropDownListItem received into the shared view model that the bindings
 * read.
 */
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
    public partial class TravelStep3Page : ContentPage
    {
        TransTravelViewModel objViewModel;
        
        public TravelStep3Page(TransTravelViewModel pTransTravelViewModel)
        {
            InitializeComponent();
            
            BindingContext = pTransTravelViewModel;
            // Kept in a field so the focus handlers and message callbacks reach the same instance
            // the bindings use.
            objViewModel = pTransTravelViewModel;
        }


        private async void feNation_Focused(object sender, FocusEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading")) { 
                // The loading dialog is disposed once the push completes. The key string must
                // match the subscription in OnAppearing exactly.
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
            // The subscription is made each time the page appears.
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedNation",
            (obj, s) =>
            {
                objViewModel.SelectedNationality = s;
            });

            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedProffesion",
  (obj, s) =>
  {
      objViewModel.SelectedProffesion = s;
  });
        }
    }
}
