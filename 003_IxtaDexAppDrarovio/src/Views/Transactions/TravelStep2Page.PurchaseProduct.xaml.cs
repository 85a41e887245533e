/*
 * Declares part of a Xamarin.Forms page class whose constructor builds the page from its XAML,
 * which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.Shared.Interface;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.Bindings;
using IxtaDex.Shared.Helpers;
using IxtaDex.App.Drarovio.Helpers;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelStep2Page : ContentPage
    {
        #region Fields
        ApplProductModel purchaseProduct;
        #endregion
        public TravelStep2Page()
        {
            // This must run before any named XAML element is used, since it creates those
            // elements.
            InitializeComponent();
        }
    }
}
