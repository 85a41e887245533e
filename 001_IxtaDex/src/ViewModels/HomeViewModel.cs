using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The home page's view model; the page finds or sets the insurance host itself.
    /// </summary>
    public partial class HomeViewModel : BaseViewModel
    {
        public HomeViewModel(INavigation navigation)
        {
            Navigation = navigation;
        }
    }
}
