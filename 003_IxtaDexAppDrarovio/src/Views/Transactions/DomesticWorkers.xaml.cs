/*
 * A Xamarin.Forms page that loads its XAML layout, binds it to a TransDomesticWorkersViewModel,
 * and sets layout direction from the session language.
 */
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkers : BaseContentPage
    {
        public DomesticWorkers()
        {
            InitializeComponent();
            BindingContext = new TransDomesticWorkersViewModel();

            // Only the exact value "ENG" gives left-to-right, and any other language flips the
            // page right-to-left.
            FlowDirection = Session.Language == "ENG" ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }

        /// <summary>
        /// Binds a view model the caller supplies instead of creating a new one.
        /// </summary>
        public DomesticWorkers(TransDomesticWorkersViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;

            FlowDirection = Session.Language == "ENG" ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }
    }
}
