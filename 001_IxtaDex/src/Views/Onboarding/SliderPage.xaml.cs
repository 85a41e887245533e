using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.Onboarding
{
    /// <summary>
    /// The app's introduction, shown on first use and after the fingerprint is set up: a few
    /// slides, then the login page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SliderPage : ContentPage
    {
        readonly string[] texts =
        {
            AppResources.WelcomeText,
            AppResources.byNewPolicy,
            AppResources.findInsurancePolicy
        };

        public SliderPage()
        {
            InitializeComponent();
            slides.ItemsSource = texts;
        }

        void ContinueButton_Clicked(object sender, EventArgs e)
        {
            if (slides.Position < texts.Length - 1)
                slides.Position++;
            else
                GoToLogin();
        }

        void SkipButton_Clicked(object sender, EventArgs e)
        {
            GoToLogin();
        }

        static void GoToLogin()
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
