/*
 * Code-behind for the notification list page. It compiles its XAML and binds a GeneralViewModel
 * created with the page's Navigation and false.
 */
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationListPage : ContentPage
    {
        GeneralViewModel Model
        {
            set
            {
                BindingContext = value;

            }
        }

        public NotificationListPage()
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
