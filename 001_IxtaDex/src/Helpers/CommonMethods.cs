using System;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace IxtaDex.Helpers
{
    public static class CommonMethods
    {
        /// <summary>
        /// The app's text for the key in the current language; the key itself when the app has
        /// no such text.
        /// </summary>
        public static string GetResourcseValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;

            string value = AppResources.ResourceManager.GetString(key, CultureInfo.CurrentUICulture);
            return string.IsNullOrEmpty(value) ? key : value;
        }

        /// <summary>
        /// The two-letter ISO region of a country given by its calling code ("965", "+965") or
        /// already by its region ("kw"); an empty string when there is none.
        /// </summary>
        public static string TwoLetterISOCode(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
                return string.Empty;

            string code = countryCode.Trim().TrimStart('+');
            if (code.All(char.IsLetter))
                return code.ToUpperInvariant();

            if (int.TryParse(code, NumberStyles.None, CultureInfo.InvariantCulture, out int callingCode))
            {
                string region = PhoneNumbers.PhoneNumberUtil.GetInstance().GetRegionCodeForCountryCode(callingCode);
                if (!string.IsNullOrEmpty(region) && region != "ZZ")
                    return region;
            }
            return string.Empty;
        }

        /// <summary>
        /// Switches the app's culture to the language ("en", "ar", or a culture name such as
        /// "ar-KW"); an unknown language falls back to English.
        /// </summary>
        public static void SetLocalization(string language)
        {
            CultureInfo culture;
            try
            {
                culture = string.IsNullOrWhiteSpace(language) ? new CultureInfo("en") : new CultureInfo(language.Trim());
            }
            catch (CultureNotFoundException)
            {
                culture = new CultureInfo("en");
            }

            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            AppResources.Culture = culture;
        }
    }
}
