using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.PartialViews
{
    /// <summary>
    /// Title bar of the pages: the logo and a login button. It keeps its own view model, so the
    /// page's binding context does not reach it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderNav : ContentView
    {
        public HeaderNav()
        {
            InitializeComponent();
            BindingContext = new HeaderNavViewModel();
        }
    }
}
