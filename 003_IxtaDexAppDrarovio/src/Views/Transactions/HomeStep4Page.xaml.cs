/*
 * Code-behind for a compiled XAML page that builds its layout and, when given a
 * TransHomeViewModel, binds the page to it.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeStep4Page : ContentPage
    {
        /// <summary>
        /// Leaves BindingContext unset, so bindings resolve only once a context is inherited or
        /// assigned later.
        /// </summary>
        public HomeStep4Page() => InitializeComponent();
        public HomeStep4Page(TransHomeViewModel viewModel)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the elements built from XAML already exist
            // and inherit the view model.
            BindingContext = viewModel;
        }
    }
}
