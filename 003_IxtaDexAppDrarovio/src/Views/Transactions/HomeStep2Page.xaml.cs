/*
 * Code-behind for a Xamarin.Forms page that recomputes a premium when checkboxes change. Each
 * handler reads the item bound to the toggled checkbox and passes its codes to the page's
 * TransHomeViewModel, which does the calculation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStep2Page : ContentPage
    {
        public HomeStep2Page()
        {
            InitializeComponent();
        }

        public HomeStep2Page(TransHomeViewModel viewModel)
        {
            InitializeComponent();

            // Both handlers cast BindingContext back to this type, so any other context makes them
            // skip recalculation.
            BindingContext = viewModel;
        }

        private void Product_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var chkBox = (sender as CheckBox);
            SchemeApplProductsList Product = (chkBox.BindingContext as SchemeApplProductsList);

            TransHomeViewModel TransVM = (BindingContext as TransHomeViewModel);
            if (Product != null && TransVM != null)
            {
                // A product toggle passes only its product code.
                TransVM.ReCalculatePremium(Product.ProdCode);
            }
        }



        private void OnCoverCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            TransHomeViewModel TransVM = (BindingContext as TransHomeViewModel);
            if (TransVM != null)
            {
                var chkBox = (sender as CheckBox);
                ProdCover Cover = (chkBox.BindingContext as ProdCover);
                if (Cover != null)
                {
                    // A cover passes its product code together with its own cover code.
                    TransVM.ReCalculatePremium(Cover.CvrProdCode, Cover.CvrCode);
                }
            }
        }

    }
}
