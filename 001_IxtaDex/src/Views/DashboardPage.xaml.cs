using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The customer's dashboard: the policies and adverts of the organisation, loaded each time
    /// the page shows, and the menu, notification, buy and find buttons.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        DashboadViewModel Model => (DashboadViewModel)BindingContext;

        public DashboardPage()
        {
            InitializeComponent();
            BindingContext = new DashboadViewModel { Navigation = Navigation };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Model.PageRefreshedCommand.Execute(null);
        }
    }
}
