/*
 * Lets the user pick a nationality and a profession from lists held by a shared view model.
 * Focusing either entry opens a modal ListOfVal page with the matching list and a message key. A
 * selection published under that key through MessagingCenter is written back into the view model
 * by the subscriptions set up in OnAppearing.
 */
using System;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorStep3Page : ContentPage
    {
        /// <summary>
        /// Same object as BindingContext, so the handlers write into what the page binds to.
        /// </summary>
        private TransMotorViewModel objViewModel;

        public MotorStep3Page()
        {
            InitializeComponent();
        }

        public MotorStep3Page(TransMotorViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            objViewModel = viewModel;
        }

        protected override async void OnAppearing()
        {
            // The key must match the one passed to ListOfVal in feNation_Focused.
            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedNation", delegate (object obj, DropDownListItem s)
            {
                objViewModel.SelectedNationality = s;
            });

            MessagingCenter.Subscribe<object, DropDownListItem>(this, "SelectedProffesion", delegate (object obj, DropDownListItem s)
            {
                objViewModel.SelectedProffesion = s;
            });
        }

        async void feNation_Focused(object sender, FocusEventArgs e)
        {
            // The loading overlay stays up only until the modal push completes, then is disposed.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
               await Navigation.PushModalAsync(new General.ListOfVal(objViewModel.LstNationality, "SelectedNation"));
            }
        }

        async void feProffesion_Focused(object sender, FocusEventArgs e)
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                await Navigation.PushModalAsync(new General.ListOfVal(objViewModel.LstProffesion, "SelectedProffesion"));
            }
        }
        
    }
}
