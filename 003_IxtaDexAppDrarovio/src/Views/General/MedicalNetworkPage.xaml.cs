/*
 * Binds the page to a new MedicalNetworkViewModel and, when search is clicked, opens a results
 * page that shares this view model if the search found anything.
 */
using System;

using Xamarin.Forms;

using IxtaDex.Shared.AppEntities;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.Views.General;
using System.Collections.Generic;
using System.Linq;


namespace IxtaDex.App.Drarovio.Views.General
{
    public partial class MedicalNetworkPage : ContentPage
    {
        private MedicalNetworkViewModel vm;
        public MedicalNetworkPage()
        {
            InitializeComponent();
            // The view model is also kept in vm so the click handler can read its results and hand
            // it on.
            BindingContext = vm = new MedicalNetworkViewModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void SearchParam_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
        }

        void SearchNetwork_Clicked(System.Object sender, System.EventArgs e)
        {
            // What the search (CmdSearchNetwork, run before this handler) found.
            var srchRslt = vm.SearchResult ?? new List<MobmHospitalNetwork>();

            // Stores the empty list back, so SearchResult is no longer null after this handler.
            vm.SearchResult = srchRslt;

            if (srchRslt.Count() > 0)
            {
                // The results page gets this same view model instance, so both pages share one
                // search state.
                Application.Current.MainPage.Navigation.PushAsync(new MedicalNetworkResultPage(vm));
            }



        }
    }
}
