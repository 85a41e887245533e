using System.Collections.Generic;
using IxtaDex.Shared.WrapEntities;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// The app's stored settings. Values live in Application.Current.Properties, so they need a
    /// running App; UrlApi is a plain static so the host can point it at the back end before the
    /// App exists.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Base address of the back end for every HTTP helper of the app, without a trailing '/'.
        /// </summary>
        public static string UrlApi { get; set; } = "http://localhost:5000";

        public static string CurrentLang
        {
            get => GetValue(nameof(CurrentLang), "en");
            set => SetValue(nameof(CurrentLang), value);
        }

        /// <summary>
        /// The same stored language as CurrentLang.
        /// </summary>
        public static string SelectedLanguageVal
        {
            get => CurrentLang;
            set => CurrentLang = value;
        }

        public static string Email
        {
            get => GetValue(nameof(Email), string.Empty);
            set => SetValue(nameof(Email), value);
        }

        public static string IdGroups
        {
            get => GetValue(nameof(IdGroups), string.Empty);
            set => SetValue(nameof(IdGroups), value);
        }

        public static bool UserLoggedYn
        {
            get => GetValue(nameof(UserLoggedYn), false);
            set => SetValue(nameof(UserLoggedYn), value);
        }

        public static string UserPhoneNumber
        {
            get => GetValue(nameof(UserPhoneNumber), string.Empty);
            set => SetValue(nameof(UserPhoneNumber), value);
        }

        public static string OwnerCountryCode
        {
            get => GetValue(nameof(OwnerCountryCode), string.Empty);
            set => SetValue(nameof(OwnerCountryCode), value);
        }

        public static string NotificationFlag
        {
            get => GetValue(nameof(NotificationFlag), string.Empty);
            set => SetValue(nameof(NotificationFlag), value);
        }

        public static string IosId
        {
            get => GetValue(nameof(IosId), string.Empty);
            set => SetValue(nameof(IosId), value);
        }

        public static string LoginType
        {
            get => GetValue(nameof(LoginType), string.Empty);
            set => SetValue(nameof(LoginType), value);
        }

        public static string UserId
        {
            get => GetValue(nameof(UserId), string.Empty);
            set => SetValue(nameof(UserId), value);
        }

        static List<ReqRFeedback> listOfFailed;

        /// <summary>
        /// Feedback that could not be sent yet. Callers add to and remove from the returned list,
        /// so one list is kept for the app's run; it is read from the stored JSON the first time
        /// and written back when the list is assigned.
        /// </summary>
        public static List<ReqRFeedback> ListOfFailed
        {
            get
            {
                if (listOfFailed == null)
                {
                    string json = GetValue(nameof(ListOfFailed), string.Empty);
                    listOfFailed = string.IsNullOrEmpty(json)
                        ? new List<ReqRFeedback>()
                        : JsonConvert.DeserializeObject<List<ReqRFeedback>>(json);
                }
                return listOfFailed;
            }
            set
            {
                listOfFailed = value;
                SetValue(nameof(ListOfFailed), JsonConvert.SerializeObject(value));
            }
        }

        static T GetValue<T>(string key, T defaultValue)
        {
            if (Application.Current.Properties.TryGetValue(key, out object value) && value is T stored)
                return stored;
            return defaultValue;
        }

        static void SetValue<T>(string key, T value) => Application.Current.Properties[key] = value;
    }
}
