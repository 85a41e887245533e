using System.Linq;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace IxtaDex
{
    /// <summary>
    /// Xamarin.Forms state the view models read.
    /// </summary>
    public static class XFGloble
    {
        /// <summary>
        /// The page the user is on: the top of the app's navigation, down through navigation and tabbed
        /// pages. Popups lie over it and are not counted.
        /// </summary>
        public static Page CurrentPage
        {
            get
            {
                Page page = Application.Current.MainPage.Navigation.ModalStack.LastOrDefault(p => !(p is PopupPage)) ?? Application.Current.MainPage;
                while (page is IPageContainer<Page> container)
                    page = container.CurrentPage;
                return page;
            }
        }
    }
}
