/*
 * Page code-behind that compiles its XAML and binds a new RegisterViewModel created with the
 * page's Navigation and true. Navigation is read after InitializeComponent, inside this page's
 * constructor.
 */
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtpSendOptionPage : ContentPage
    {
        private RegisterViewModel Model
        {
            set
            {
                BindingContext = value;
            }
        }

        public OtpSendOptionPage(string countryCode, string phoneNo, string email)
        {
            InitializeComponent();
            Model = new RegisterViewModel(Navigation, true);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
