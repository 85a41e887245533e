/*
 * Provides a Xamarin.Forms page for entering motor details, bound to a TransMotorViewModel. On its
 * first appearance it passes the bike-policy flag to the view model, awaits MotorLoad, then
 * subscribes to "SelectedMake" and "SelectedModel" messages. Focusing the make or model field
 * opens a ListOfVal modal with the matching list and message key, and picks arrive through those
 * subscriptions.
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
    public partial class MotorPage : BaseContentPage
    {
        #region Private variables
        private string _isBikePolicy;
        /// <summary>
        /// Guards OnAppearing so loading and subscribing happen once, since OnAppearing can run
        /// again after a modal list is popped.
        /// </summary>
        private bool loaded1st = false;
        TransMotorViewModel objViewModel;
        #endregion

        #region Constructors
        public MotorPage()
        {
            InitializeComponent();
            BindingContext =  objViewModel = new TransMotorViewModel();
            _isBikePolicy = null;
        }

        public MotorPage(TransMotorViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = objViewModel = viewModel;
            _isBikePolicy = viewModel.isBikePolicy;
        }

        public MotorPage(string isBikePolicy)
        {
            InitializeComponent();
            BindingContext = objViewModel = new TransMotorViewModel();
            _isBikePolicy = isBikePolicy;
        }
        #endregion

        private async void feVehMake_Focused(object sender, FocusEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstVehMake, "SelectedMake"));
            }
        }

        protected override async void OnAppearing()
        {
            if (!loaded1st)
            {
                // Set before MotorLoad so the load sees the flag.
                objViewModel.isBikePolicy = _isBikePolicy;
                loaded1st = true;
                await objViewModel.MotorLoad();
                // Removing any earlier subscription keeps a single "SelectedMake" handler on this
                // page.
                MessagingCenter.Unsubscribe<Object, DropDownListItem>(this, "SelectedMake");
                MessagingCenter.Subscribe<Object, DropDownListItem>(this, "SelectedMake", (obj, s) =>
                {
                    objViewModel.SelectedVehMake = s;
                    // A new make clears the displayed model text.
                    feVehModel.Text = null;
                });
                MessagingCenter.Subscribe<Object, DropDownListItem>(this, "SelectedModel", (obj, s) => { objViewModel.SelectedVehModel = s; });
            }
            // Runs on every appearance, stopping the loader even when loading is skipped.
            aiMotorLoader.IsRunning = false;
        }

        private async void feVehModel_Focused(object sender, FocusEventArgs e)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // With an empty model list, focusing only shows the loading dialog briefly.
                if (objViewModel.LstVehModel.Count > 0)
                {
                    await Navigation.PushModalAsync(new ListOfVal(objViewModel.LstVehModel, "SelectedModel"));
                }
            }
        }
    }
}
