using System.Linq;
using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.HomeView.MenuItemsViews.DriverViews
{
    /// <summary>
    /// The user's drivers. The driver form that saves or deletes a driver pushes this page and
    /// then reloads the list on its own view model, so the page shows that view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriversListPage : ContentPage
    {
        public DriversListPage()
        {
            InitializeComponent();
            BindingContext = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault()?.BindingContext as DriverViewModel;
        }
    }
}
