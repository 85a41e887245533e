using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.Onboarding
{
    /// <summary>
    /// Offered once the account is created: sign in with the fingerprint from now on, or skip to
    /// the login page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FingerPrintSettingPage : ContentPage
    {
        public FingerPrintSettingPage()
        {
            InitializeComponent();
            BindingContext = new RegisterViewModel(Navigation, true);
        }
    }
}
