/*
 * Code-behind for the second travel step: it sets the product list's item template and, when a
 * product or cover checkbox changes, asks the bound TransTravelViewModel to recalculate the
 * premium for that item.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelStep2Page : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext, so both handlers skip recalculation unless a
        /// TransTravelViewModel is assigned later.
        /// </summary>
        public TravelStep2Page()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates ClvSchemeProducts from the XAML.
            ClvSchemeProducts.ItemTemplate = LoadProductTemplate();
        }

        public TravelStep2Page(TransTravelViewModel viewModel)
        {
            InitializeComponent();
            ClvSchemeProducts.ItemTemplate = LoadProductTemplate();
            BindingContext = viewModel;
        }

        private void Product_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var check = (sender as CheckBox);
            var product = check?.BindingContext as SchemeApplProductsList;
            var vm = BindingContext as TransTravelViewModel;

            // The checkbox's BindingContext is its list row, so any other row type or a missing
            // view model is ignored.
            if (product != null && vm != null)
            {
                vm.ReCalculatePremium(product.ProdCode);
            }
        }

        private void OnCoverCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var vm = BindingContext as TransTravelViewModel;
            if (vm != null)
            {
                var cover = (sender as CheckBox)?.BindingContext as ProdCover;
                if (cover != null)
                {
                    // Unlike the product handler, this passes the cover's product code along with
                    // its own cover code.
                    vm.ReCalculatePremium(cover.CvrProdCode, cover.CvrCode);
                }
            }
        }
    }
}
