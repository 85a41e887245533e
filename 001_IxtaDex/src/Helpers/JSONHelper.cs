using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    public static class JSONHelper
    {
        const string UserSaveKey = "UserSave";

        /// <summary>
        /// Saves, as JSON, the page the user is on and when, then saves the stored settings.
        /// </summary>
        public static Task SaveUserSave(string page)
        {
            Application.Current.Properties[UserSaveKey] = JsonConvert.SerializeObject(new { Page = page, SavedAt = DateTime.Now });
            return Application.Current.SavePropertiesAsync();
        }
    }
}
