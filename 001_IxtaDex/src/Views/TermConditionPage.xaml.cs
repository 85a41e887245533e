using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.ViewModels;

namespace IxtaDex.Views
{
    public partial class TermConditionPage : ContentPage
    {
        public GeneralViewModel Model { set; get; }

        /// <summary>
        /// Only builds the layout; Model is public so callers can assign it.
        /// </summary>
        public TermConditionPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
