using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// Objects kept as JSON in Application.Current.Properties.
    /// </summary>
    public static class SimpleObjectStorageService
    {
        public static class Keys
        {
            /// <summary>
            /// Suffix of the key of the saved login details; the entity name comes first.
            /// </summary>
            public const string SAVEDLOGINDETAILS = "_SavedLoginDetails";
        }

        /// <summary>
        /// The object stored under key, or default(T) when nothing is stored.
        /// </summary>
        public static T GetObjectStorageService<T>(string key)
        {
            if (Application.Current.Properties.TryGetValue(key, out object value) && value is string json)
                return JsonConvert.DeserializeObject<T>(json);
            return default(T);
        }

        /// <summary>
        /// Keeps the object as JSON under key; null removes what is kept there.
        /// </summary>
        public static void SetObjectStorageService<T>(string key, T value)
        {
            if (value == null)
                Application.Current.Properties.Remove(key);
            else
                Application.Current.Properties[key] = JsonConvert.SerializeObject(value);
        }
    }
}
