/*
 * Code-behind for a motor transaction page whose controls bind to a shared TransMotorViewModel
 * passed in by the caller. Ticking or unticking a cover or product checkbox finds the row the box
 * is bound to and asks the view model to recalculate the premium for that item.
 */
using IxtaDex.App.Drarovio.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorStep2_NewPage : ContentPage
    {
        public MotorStep2_NewPage(TransMotorViewModel pTransMotorViewModel)
        {
            InitializeComponent();
            // Both handlers read the view model back from BindingContext, so it must be set here
            // before any checkbox event fires.
            BindingContext = pTransMotorViewModel;
        }

        void OnCoverCheckBoxCheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            try
            {
                var trans2VM = this.BindingContext as TransMotorViewModel;

                if (trans2VM != null)
                {
                    // Each checkbox inherits its row's BindingContext, which here is expected to
                    // be the cover item; other contexts give null and are skipped.
                    var prodCover = (sender as CheckBox).BindingContext as Shared.AppEntities.ProdCover;

                    if (prodCover != null)
                    {
                        // Covers are identified by their product code together with their cover
                        // code.
                        trans2VM.ReCalculatePremium(prodCover.CvrProdCode, prodCover.CvrCode);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        private void Product_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            var schemeProduct = (sender as CheckBox).BindingContext as CustomClasses.SchemeApplProductsList;

            var trans2VM = this.BindingContext as TransMotorViewModel;

            if (schemeProduct != null && trans2VM != null)
            {
                // Product rows pass only their product code.
                trans2VM.ReCalculatePremium(schemeProduct.ProdCode);
            }
        }
    }
}
