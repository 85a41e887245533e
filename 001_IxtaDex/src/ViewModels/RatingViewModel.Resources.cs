using System.Globalization;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class RatingViewModel
    {
        /// <summary>
        /// The text for the key: a string among the application's resources, else the app's text
        /// in the current language, else the view models' own text for it (the key itself when none).
        /// </summary>
        string FindStringResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object resource) && resource is string text)
                return text;

            string value = AppResources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
            return string.IsNullOrEmpty(value) ? base.FindStringResource(key) : value;
        }
    }
}
