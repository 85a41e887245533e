/*
 * Drives the signed-in navigation drawer, showing the session's user name and email in its header
 * and reacting to menu taps and list selections. Tapped entries carry a string parameter that
 * picks an action, while list items carry a numeric Id and an optional target page type. Both
 * handlers read and write the shared static Session, and several branches replace the app's whole
 * main page instead of just the detail pane.
 */
using System;
using System.Globalization;
using System.Threading;
using Abs.Custom;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Account
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoggedinMaster : MasterDetailPage
    {
        /// <summary>
        /// Header labels are filled only here, so a fresh instance is needed to show changed
        /// session values.
        /// </summary>
        public LoggedinMaster()
        {
            InitializeComponent();
            lblUsrName.Text = Session.UserName;
            lblUsrEmail.Text = Session.EmailAddress;
        }

        void Menu_Tapped(object sender, EventArgs e)
        {
            // A null tap parameter converts to an empty string, which matches no branch, so the
            // tap does nothing.
            var action = Convert.ToString(((TappedEventArgs) e).Parameter);
            if (action == "HOME")
            {
                // With no user id the app goes back to login; otherwise a new master page is
                // built, which also resets the detail pane.
                if (string.IsNullOrEmpty(Session.UserId))
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                else
                    Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
            }
            else if (action == "PROFILE")
            {
                Detail = new NavigationPage(new ProfilePage());
                // Closes the drawer so the new detail page is visible.
                IsPresented = false;
            }
            else if (action == "PRIVACY")
            {
                Browser.OpenAsync("http://www.insurer.example/about-us/privacy-policy/");
            }
            else if (action == "LOGOUT")
            {
                // Clearing these fields makes later checks of an empty UserId treat the user as
                // logged out.
                Session.UserId = string.Empty;
                Session.UserName = string.Empty;
                Session.EmailAddress = string.Empty;
                Session.MobileNo = string.Empty;
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
            else if (action == "LANGUAGE")
            {
                // "ENG" becomes "BL", and any other value becomes "ENG".
                Session.Language = Session.Language == "ENG" ? "BL" : "ENG";
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA");
                if (Session.Language == "ENG")
                    LocalizationResourceManager.Instance.SetCulture(
                        CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
                else
                    LocalizationResourceManager.Instance.SetCulture(
                        CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA"));
                // Rebuilding the root page reloads the views so they can show text for the culture
                // set above.
                if (string.IsNullOrEmpty(Session.UserId))
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                else
                    Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
            }
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterMenuItem;
            // The cast yields null for deselection and for non-menu items, so those are ignored.
            if (item == null)
                return;
            switch (item.Id)
            {
                case 1:
                    // This toggle uses "ARB" as its pair and sets both UI and formatting cultures
                    // on the current thread. No page is rebuilt, so control falls through to the
                    // navigation step.
                    Session.Language = Session.Language == "ENG" ? "ARB" : "ENG";
                    if (Session.Language == "ARB")
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo("AR");
                        Thread.CurrentThread.CurrentCulture = new CultureInfo("AR");
                    }
                    else
                    {
                        Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    }

                    break;

                case 4:
                    Session.UserId = string.Empty;
                    Session.UserName = string.Empty;
                    Session.EmailAddress = string.Empty;
                    Session.MobileNo = string.Empty;
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    // Returning here skips the navigation step below.
                    return;
            }

            if (item.TargetType != null && item.TargetType != typeof(MasterMenuItem))
            {
                // TargetType needs a parameterless constructor and must derive from Page, or
                // creation or the cast throws.
                var page = (Page) Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;

                var navPage = new NavigationPage(page);
                navPage.BarBackgroundColor = Color.White;
                navPage.BarTextColor = Color.Blue;
                Detail = navPage;
                IsPresented = false;
            }
        }
    }
}
