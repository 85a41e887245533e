/*
 * Code-behind for a compiled Xamarin.Forms page whose constructor only loads its XAML markup.
 */
using IxtaDex.App.Drarovio.PartialViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromotionsPage : ContentPage
    {
        public PromotionsPage()
        {
            // Any named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
