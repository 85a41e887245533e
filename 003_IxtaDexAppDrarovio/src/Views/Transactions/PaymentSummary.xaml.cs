/*
 * Xamarin.Forms page with compiled XAML, which binds to a view model when one is passed to its
 * constructor.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentSummary : ContentPage
    {
        public PaymentSummary()
        {
            InitializeComponent();
        }
        public PaymentSummary(PaymentSummaryViewModel viewModel)
        {
            InitializeComponent();

            // Set after InitializeComponent so the bindings declared in the XAML resolve against
            // this view model; the parameterless constructor leaves BindingContext unset.
            BindingContext = viewModel;
        }
    }
}
