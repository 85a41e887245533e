/*
 * Code-behind for the policy list page. Each time the page appears, it asks a PolicyListViewModel
 * binding context to refresh. It does nothing when the context is null or another type.
 */
using IxtaDex.ViewModels;
using IxtaDex.Shared;
using IxtaDex.Shared.Entities;
using IxtaDex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    public partial class PoliciesPage : ContentPage
    {
        private MobtVehicle vehicle
        {
            set
            {
                BindingContext = value;
            }
        }

        public PoliciesPage()
        {
            InitializeComponent();
        }

        public PoliciesPage(MobtVehicle vehicle)
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The refresh task is discarded rather than awaited, so OnAppearing returns at once
            // and any exception stays inside that task.
            _ = (BindingContext as PolicyListViewModel)?.RefreshAsync(null);
        }

        private void PoliciesActiveList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }
    }
}
