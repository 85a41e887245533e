using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace IxtaDex.Custom
{
    /// <summary>
    /// Page navigation on the app's main page: the instance members open pages by type, the
    /// static ones open the motor-policy forms and show alerts.
    /// </summary>
    public partial class NavigationService
    {
        static INavigation Navigation => Application.Current.MainPage.Navigation;

        static T CreatePage<T>() where T : Page => Activator.CreateInstance<T>();

        /// <summary>
        /// Pushes a new page of type T.
        /// </summary>
        public Task NavigateAsync<T>() where T : Page
        {
            return Navigation.PushAsync(CreatePage<T>());
        }

        /// <summary>
        /// Shows a new page of type T as a modal page.
        /// </summary>
        public Task NavigateModalAsync<T>() where T : Page
        {
            return Navigation.PushModalAsync(CreatePage<T>());
        }

        /// <summary>
        /// Makes a new page of type T the only page (its own navigation root), then hands it to
        /// onCreated.
        /// </summary>
        public Task NavigateAndClearBackStackAsync<T>(Action<T> onCreated) where T : Page
        {
            T page = CreatePage<T>();
            Application.Current.MainPage = new NavigationPage(page);
            onCreated?.Invoke(page);
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when there is a page to go back to.
        /// </summary>
        public bool CanPopPage()
        {
            return Navigation.NavigationStack.Count > 1;
        }

        public Task PopAsync()
        {
            return Navigation.PopAsync();
        }

        /// <summary>
        /// Asks a yes/no question; true for yes.
        /// </summary>
        public static Task<bool> DisplayConfirmAlert(string message)
        {
            return Application.Current.MainPage.DisplayAlert(string.Empty, message, "Yes", "No");
        }

        /// <summary>
        /// Shows a message with an OK button, without waiting for it to be closed.
        /// </summary>
        public static void DisplayAlert(string message)
        {
            Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert(string.Empty, message, "OK"));
        }

        /// <summary>
        /// Pushes the page and completes, with what result reads from the page, once the page has
        /// been taken off the navigation stack (or closed, when it was shown as a modal page).
        /// </summary>
        static async Task<object> PushAndWaitAsync(Page page, Func<Page, object> result)
        {
            var closed = new TaskCompletionSource<object>();

            void Done()
            {
                if (page.Parent is NavigationPage navigationPage)
                {
                    navigationPage.Popped -= OnPopped;
                    navigationPage.PoppedToRoot -= OnPoppedToRoot;
                }
                Application.Current.ModalPopped -= OnModalPopped;
                closed.TrySetResult(result(page));
            }
            void OnPopped(object sender, NavigationEventArgs e) { if (e.Page == page) Done(); }
            void OnPoppedToRoot(object sender, NavigationEventArgs e)
            {
                if (e is PoppedToRootEventArgs args && args.PoppedPages != null)
                    foreach (Page popped in args.PoppedPages)
                        if (popped == page) { Done(); return; }
            }
            void OnModalPopped(object sender, ModalPoppedEventArgs e) { if (e.Modal == page) Done(); }

            await Navigation.PushAsync(page);
            if (page.Parent is NavigationPage parent)
            {
                parent.Popped += OnPopped;
                parent.PoppedToRoot += OnPoppedToRoot;
            }
            Application.Current.ModalPopped += OnModalPopped;

            return await closed.Task;
        }
    }
}
