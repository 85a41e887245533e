using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    public partial class ProductsHome : ContentPage
    {
    }
}
