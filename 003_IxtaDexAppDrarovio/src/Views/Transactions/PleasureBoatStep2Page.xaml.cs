/*
 * Page whose checkbox handlers send the product or cover code behind a toggled box to the bound
 * PleasureBoatViewModel so it can recalculate the premium.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared;
using IxtaDex.Shared.AppEntities;
using IxtaDex.App.Drarovio.CustomClasses;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PleasureBoatStep2Page : ContentPage
    {
        /// <summary>
        /// Without a PleasureBoatViewModel as BindingContext, both handlers below find no view
        /// model and do nothing.
        /// </summary>
        public PleasureBoatStep2Page()
        {
            InitializeComponent();
        }

        public PleasureBoatStep2Page(PleasureBoatViewModel viewModel)
        {
            InitializeComponent();

            BindingContext = viewModel;
        }

        private void Product_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each checkbox inherits the list item it was rendered for as its BindingContext, so
            // the item gives the code to recalculate.
            var products = ((CheckBox)sender).BindingContext as SchemeApplProductsList;
            var viewModel = this.BindingContext as PleasureBoatViewModel;
            if (products != null && viewModel != null)
            {
                viewModel.ReCalculatePremium(products.ProdCode);
            }
        }

        private void OnCoverCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var viewModel = this.BindingContext as PleasureBoatViewModel;
            if (viewModel != null)
            {
                var _cover = ((CheckBox)sender).BindingContext as ProdCover;
                if (_cover != null)
                {
                    // Covers send both product and cover code, unlike products above. This runs on
                    // both checking and unchecking, and e.Value is not read.
                    viewModel.ReCalculatePremium(_cover.CvrProdCode, _cover.CvrCode);
                }
            }
        }
    }
}
