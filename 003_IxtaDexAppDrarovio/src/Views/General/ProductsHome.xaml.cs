using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductsHome : ContentPage
    {
        public ProductsHome()
        {
            // Builds the layout from markup; named elements are null before this.
            InitializeComponent();
        }
    }
}
