/*
 * Builds the page from compiled XAML and binds it to a view model made from the given country
 * strings.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelStep2Page : ContentPage
    {
        public TravelStep2Page(string[] countryData)
        {
            InitializeComponent();
            // The view model gets this page's own Navigation object, so it can reach the page's
            // navigation stack.
            BindingContext = new TravelStep2PageViewModel(countryData)
            {
                Navigation = Navigation
            };
        }
    }
}
