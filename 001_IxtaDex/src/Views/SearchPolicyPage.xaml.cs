using IxtaDex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The search of the user's policies by the vehicle: its nationality, registration number and owner ID; the
    /// results open on SearchPolicyResultsPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchPolicyPage : ContentPage
    {
        SearchPolicyViewModel Model => (SearchPolicyViewModel)BindingContext;

        public SearchPolicyPage()
        {
            InitializeComponent();
            BindingContext = new SearchPolicyViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (Model.ListVehNationality == null)
                await Model.LoadListsAsync();
        }
    }
}
