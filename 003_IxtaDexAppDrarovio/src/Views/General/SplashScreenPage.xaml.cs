/*
 * Builds a splash page in code with a 150-unit logo centred in an AbsoluteLayout. When the page
 * appears, it plays a shrink-then-grow animation on the logo and then calls VerifyAPKVersion on
 * the view model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.ViewModels;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SplashScreenPage : ContentPage
    {
        Image imgSplash;
        SplashScreenViewModel model;
        public SplashScreenPage()
        {
            InitializeComponent();
            // One instance serves as both the binding context and the field used after the
            // animation, so both see the same state.
            BindingContext = model = new SplashScreenViewModel();
            AbsoluteLayout abs = new AbsoluteLayout();
            imgSplash = new Image()
            {
                Source = "DRAROVIO_HDR_LOGO.png",
                WidthRequest = 150,
                HeightRequest = 150
            };
            AbsoluteLayout.SetLayoutFlags(imgSplash, AbsoluteLayoutFlags.PositionProportional);
            // A proportional position of 0.5, 0.5 centres the image, and AutoSize keeps its
            // requested 150×150 size.
            AbsoluteLayout.SetLayoutBounds(imgSplash, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            abs.Children.Add(imgSplash);
            // This replaces any content that InitializeComponent set.
            Content = abs;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Each ScaleTo is awaited, so the steps run in order: 300 + 1100 + 800 ms, about 2.2
            // s, before VerifyAPKVersion is called.
            await imgSplash.ScaleTo(0.2, 300);
            await imgSplash.ScaleTo(0.5, 1100, Easing.Linear);
            await imgSplash.ScaleTo(2, 800, Easing.Linear);
            model.VerifyAPKVersion();
        }
    }
}
