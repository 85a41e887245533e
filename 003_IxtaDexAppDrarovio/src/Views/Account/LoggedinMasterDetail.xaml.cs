/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggedinMasterDetail : ContentPage
    {
        public LoggedinMasterDetail()
        {
            // Builds the XAML-declared content, so named elements are only usable after this call.
            InitializeComponent();
        }
    }
}
