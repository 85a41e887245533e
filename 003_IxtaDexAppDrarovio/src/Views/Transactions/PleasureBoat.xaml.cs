/*
 * Code-behind for a compiled XAML page; each constructor loads the markup, then binds it to a
 * PleasureBoatViewModel.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms.Xaml;
namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PleasureBoat : BaseContentPage
    {
        public PleasureBoat()
        {
            InitializeComponent();
            BindingContext = new PleasureBoatViewModel();
        }
        /// <summary>
        /// Takes a view model from the caller, so the page can show existing state instead of a
        /// fresh instance.
        /// </summary>
        public PleasureBoat(PleasureBoatViewModel viewModel) : base()
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
