using System.Threading.Tasks;
using IxtaDex.Views;
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    public static class StorageService
    {
        /// <summary>
        /// The stored language code, "en" until one is chosen.
        /// </summary>
        public static string GetCurrentLanguage()
        {
            return Settings.CurrentLang;
        }

        /// <summary>
        /// Stores language as the app's language, applies it to the texts and saves the stored
        /// settings.
        /// </summary>
        public static Task ConfigureNewLanguage(string language)
        {
            Settings.CurrentLang = language;
            CommonMethods.SetLocalization(language);
            return Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// The page the app starts on, used to enter the app again after a language change.
        /// </summary>
        public static Page GetIntialPage()
        {
            return new SplashScreen();
        }
    }
}
