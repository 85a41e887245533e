using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio
{
    /// <summary>
    /// The start class the platform loads: App.xaml's resources, then the splash page, whose view
    /// model checks the app version and moves on to the login page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new Views.General.SplashScreenPage();
        }
    }
}
