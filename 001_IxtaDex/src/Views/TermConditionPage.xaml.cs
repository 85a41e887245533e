using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;

namespace IxtaDex.Views
{
    public partial class TermConditionPage : ContentPage
    {
        public GeneralViewModel Model { set; get; }

        /// <summary>
        /// Builds the layout and binds it to a new Model; Model is public so callers can assign it.
        /// </summary>
        public TermConditionPage()
        {
            InitializeComponent();
            BindingContext = Model = new GeneralViewModel(Navigation, false);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
