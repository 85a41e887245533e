using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// Shown after a login whose profile details must be confirmed; its login view model finishes
    /// the login.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckProfileUpdatePage : ContentPage
    {
        public CheckProfileUpdatePage()
        {
            InitializeComponent();
            BindingContext = new LoginViewModel(Navigation);
        }

        public LoginViewModel GetViewModel()
        {
            return (LoginViewModel)BindingContext;
        }
    }
}
