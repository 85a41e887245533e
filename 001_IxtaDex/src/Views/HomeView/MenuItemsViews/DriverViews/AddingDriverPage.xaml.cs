using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.HomeView.MenuItemsViews.DriverViews
{
    /// <summary>
    /// The driver form: a new driver for serial number 0, else the stored driver with that
    /// serial number.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddingDriverPage : ContentPage
    {
        public AddingDriverPage(long srlNo)
        {
            InitializeComponent();
            BindingContext = new DriverViewModel(nameof(AddingDriverPage), srlNo);
        }
    }
}
