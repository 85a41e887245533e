/*
 * Gives the header a login command that replaces the app's root page with a new login page inside
 * a NavigationPage, dropping the current navigation stack.
 */
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.Helpers;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class HeaderNavViewModel
    {
        public ICommand CmdLogin { get; protected set; }

        public HeaderNavViewModel()
        {
            CmdLogin = new Command(onLoginClick);

        }

        private void onLoginClick(object obj)
        {
            Application.Current.MainPage = new NavigationPage(new Views.Account.LoginPage());
        }
    }
}
