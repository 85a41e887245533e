using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxtaDex.Shared.Services
{
    public static class PageService
    {
        /// <summary>
        /// Pushes the page with the model as its binding context. The route is the page's name among
        /// the app's page constants; the page itself is what gets pushed.
        /// </summary>
        public static Task PushAsync(Page page, string route, object model, bool animated)
        {
            if (model != null)
                page.BindingContext = model;
            return Application.Current.MainPage.Navigation.PushAsync(page, animated);
        }
    }
}
