/*
 * Second-step page of a domestic-workers transaction that asks its view model to recalculate the
 * premium whenever a product or cover checkbox is toggled. If the page's BindingContext is not a
 * TransDomesticWorkersViewModel, both handlers do nothing.
 */
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkersStep2Page : ContentPage
    {
        public DomesticWorkersStep2Page()
        {
            InitializeComponent();
        }

        public DomesticWorkersStep2Page(TransDomesticWorkersViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }

        private void Product_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Each checkbox's BindingContext is its list row, so this recovers which product was
            // toggled; other row types give null and are ignored.
            var currentproduct = ((CheckBox)sender).BindingContext as CustomClasses.SchemeApplProductsList;
            var model = this.BindingContext as TransDomesticWorkersViewModel;

            if( currentproduct!=null && model!=null)
            {
                // Runs on both check and uncheck, since e.Value is not read.
                model.ReCalculatePremium(currentproduct.ProdCode);
            }
        }

        private void OnCoverCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var model = this.BindingContext as TransDomesticWorkersViewModel;
            if (model != null)
            {
                var cover = (sender as CheckBox).BindingContext as IxtaDex.Shared.AppEntities.ProdCover;
                if (cover != null)
                {
                    // Cover rows pass their product code and cover code.
                    model.ReCalculatePremium(cover.CvrProdCode, cover.CvrCode);
                }
            }
        }
    }
}
