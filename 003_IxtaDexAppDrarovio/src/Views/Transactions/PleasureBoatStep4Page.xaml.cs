/*
 * Code-behind for a Xamarin.Forms page built from compiled XAML, optionally bound to a supplied
 * PleasureBoatViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PleasureBoatStep4Page : ContentPage
    {
        public PleasureBoatStep4Page()
        {
            InitializeComponent();
        }

        public PleasureBoatStep4Page(PleasureBoatViewModel viewModel)
        {
            InitializeComponent();
            // The page's XAML bindings resolve against this view model; the parameterless
            // constructor leaves BindingContext unset.
            BindingContext = viewModel;
        }
    }
}
