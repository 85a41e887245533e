using System;
using System.Linq;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using IxtaDex.Other;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using Xamarin.Forms;

namespace IxtaDex
{
    /// <summary>
    /// Work shared by the menu screens: the user's notifications, the last activity kept in the
    /// local store, and the back button.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// The signed-in user's notifications; an unsuccessful reply gives an empty list.
        /// </summary>
        public static async Task<NotificationList> GetNotification()
        {
            NotificationList notifications = await ApiHttp.GetJsonAsync<NotificationList>("/api/Notification/List");
            return notifications ?? new NotificationList();
        }

        /// <summary>
        /// Records the user's last activity (its code, and the text when one is given) on the
        /// stored login of the current member.
        /// </summary>
        public static void LastActivity(string activityCode, string activityText = null)
        {
            CrossWorker.InitialiseEntity();

            MobmLogin mobmLogin = CrossWorker.IxtaDexEntity.MobmLogins.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
            if (mobmLogin == null)
                return;

            mobmLogin.LstActivity = string.IsNullOrEmpty(activityText) ? activityCode : activityCode + ": " + activityText;
            mobmLogin.LstUpdate = DateTime.Now;
            CrossWorker.IxtaDexEntity.SaveChanges();
        }

        public static class Navigation
        {
            /// <summary>
            /// Closes the top modal page when there is one, otherwise goes back one page.
            /// </summary>
            public static async Task HandleBack()
            {
                INavigation navigation = Application.Current.MainPage.Navigation;
                if (navigation.ModalStack.Count > 0)
                    await navigation.PopModalAsync();
                else if (navigation.NavigationStack.Count > 1)
                    await navigation.PopAsync();
            }
        }
    }
}
