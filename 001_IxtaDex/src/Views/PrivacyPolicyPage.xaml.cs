/*
 * Page code-behind that loads its XAML and binds a GeneralViewModel created with the page's
 * Navigation and false, in the same way as the notification list page.
 */
using IxtaDex.ViewModels;
using Xamarin.Forms;

namespace IxtaDex.Views
{
    public partial class PrivacyPolicyPage : ContentPage
    {
        GeneralViewModel Model
        {
            set
            {
                BindingContext = value;
            }
        }

        public PrivacyPolicyPage()
        {
            InitializeComponent();
            Model = new GeneralViewModel(Navigation, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
