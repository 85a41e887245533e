// Stand-in for the NuGet package Rg.Plugins.Popup (popup pages), with the members 001 calls: PopupPage,
// PopupNavigation.Instance.PushAsync/PopAsync and the PushPopupAsync/PopPopupAsync extensions. A popup is pushed
// as a modal page on the main page's navigation, so the popup is the page shown until it is popped.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        readonly List<KeyValuePair<PopupPage, INavigation>> stack = new List<KeyValuePair<PopupPage, INavigation>>();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            var navigation = Application.Current.MainPage.Navigation;
            lock (stack)
                stack.Add(new KeyValuePair<PopupPage, INavigation>(page, navigation));
            return navigation.PushModalAsync(page, animate);
        }

        public Task PopAsync(bool animate = true)
        {
            KeyValuePair<PopupPage, INavigation> top;
            lock (stack)
            {
                // as Rg.Plugins.Popup 2 (the one for Xamarin.Forms 5) does: the task fails, the call does not throw
                if (stack.Count == 0)
                    return Task.FromException(new IndexOutOfRangeException("No Page in PopupStack"));
                top = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            var modals = top.Value.ModalStack;
            if (modals.Count > 0 && modals[modals.Count - 1] == top.Key)
                return top.Value.PopModalAsync(animate);
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PushPopupAsync(this Page sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
