using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    public static partial class HelperMethod
    {
        /// <summary>
        /// Stores a value under key in Application.Current.Properties; type names the kind of
        /// stored value (AppConstant.STORED_STRING) and is part of the stored key.
        /// </summary>
        public static void SetValue(string key, string value, string type)
        {
            Application.Current.Properties[type + ":" + key] = value;
        }

        /// <summary>
        /// Reads what SetValue stored under key and type; null when nothing is stored.
        /// </summary>
        public static string GetValue(string key, string type)
        {
            return Application.Current.Properties.TryGetValue(type + ":" + key, out object value) ? value as string : null;
        }
    }
}
