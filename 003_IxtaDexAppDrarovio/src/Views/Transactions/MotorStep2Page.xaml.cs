/*
 * Code-behind for a Xamarin.Forms page bound to a TransMotorViewModel, forwarding checkbox changes
 * to its premium recalculation. Product and cover checkboxes each pass their row's product code to
 * ReCalculatePremium, and a cell-appearing handler recolors list cells.
 */
using System;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorStep2Page : ContentPage
    {
        public MotorStep2Page()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the XAML elements exist before the binding
        /// context is set.
        /// </summary>
        public MotorStep2Page(TransMotorViewModel viewModel) : this()
        {
            BindingContext = viewModel;
        }

        private void Product_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // The checkbox inherits its list row as binding context, so the row's product code
            // tells the view model which product to recompute.
            var listItem = (sender as CheckBox).BindingContext as IxtaDex.App.Drarovio.CustomClasses.SchemeApplProductsList;
            var viewModel = BindingContext as TransMotorViewModel;
            if (listItem != null && viewModel != null)
            {
                viewModel.ReCalculatePremium(listItem.ProdCode);
            }
        }

        private void OnCheckBoxCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            var viewModel = BindingContext as TransMotorViewModel;

            if (viewModel != null)
            {
                var listItem = (sender as CheckBox).BindingContext as ProdCover;
                // Cover rows carry their product code in CvrProdCode rather than ProdCode.
                viewModel.ReCalculatePremium(listItem.CvrProdCode);
            }
        }

        void ViewCell_Appearing(object sender, EventArgs e)
        {
            var vc = (ViewCell)sender;
            if (vc.View != null)
            {
                // FindByName searches the cell's template; cells without this frame skip the red
                // background.
                var frameCvrGroup = vc.View.FindByName("frameCvrGroup") as Frame;

                if (frameCvrGroup != null)
                {
                    frameCvrGroup.BackgroundColor = Color.Red;
                    var imgBestValYn = vc.View.FindByName("imgBestValYn") as Image;
                }
                // Every cell with a view turns gray, whether or not the frame was found.
                vc.View.BackgroundColor = Color.Gray;
            }
        }
    }
}
