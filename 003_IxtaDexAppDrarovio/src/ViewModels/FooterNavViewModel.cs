/*
 * Supplies the footer's three commands, each run under a loading mask. Home resets the root page
 * to login or to the logged-in master, depending on whether Session holds a user id. Contact and
 * Branch push their pages onto the current navigation stack.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views;
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.Helpers;
using System;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class FooterNavViewModel : BaseViewModel
    {
        private bool isLangEnabled1;
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsLangEnabled1
        {
            get { return isLangEnabled1; }
            set
            {
                isLangEnabled1 = value;
                OnPropertyChanged("IsLangEnabled1");
            }
        }

        public Command CmdHome { get; set; }
        public Command CmdContact { get; set; }
        public Command CmdBranch { get; set; }
        public FooterNavViewModel()
        {
            // Replacing MainPage with a new NavigationPage drops the current stack, so Home leaves
            // no back history.
            CmdHome = new Command(() =>
            {
                
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    if (string.IsNullOrEmpty(Session.UserId))
                    {
                        Application.Current.MainPage = new NavigationPage(new Views.Account.LoginPage());
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
                    }
                }
            });

            // Unlike Home, this keeps the current stack, so going back returns to the page the
            // user came from.
            CmdContact = new Command(async () =>
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ContactUsPage());
                }
            });

            CmdBranch = new Command(async () =>
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new OfficeBranch());
                }
            });
        }
    }
}
