/*
 * Transactions home page: binds to a TransHomeViewModel, either a new one or one the caller
 * supplies, and sets its layout direction from the session language.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            BindingContext = new TransHomeViewModel();
            // Any language other than exactly "ENG", including null, gives right-to-left.
            FlowDirection = IxtaDex.Helpers.Session.Language == "ENG" ? FlowDirection.LeftToRight :FlowDirection.RightToLeft;

        }
        /// <summary>
        /// Lets a caller pass in an existing view model instead of creating a new one.
        /// </summary>
        public HomePage(TransHomeViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            FlowDirection = IxtaDex.Helpers.Session.Language == "ENG" ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }
    }
}
