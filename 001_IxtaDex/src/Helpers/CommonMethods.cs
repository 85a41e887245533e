using System.Collections.Generic;
using System.Globalization;

namespace IxtaDex.Helpers
{
    public static class CommonMethods
    {
        static readonly Dictionary<string, string> resourceValues = new Dictionary<string, string>
        {
            ["tvw_ok"] = "OK",
            ["tvw_gender"] = "Gender",
            ["tvw_nationality"] = "Nationality",
            ["select_your_gender"] = "Select your gender",
            ["select_your_nationality"] = "Select your nationality",
            ["auto_login"] = "Signing you in...",
            ["please_wait"] = "Please wait...",
            ["recaptcha_error"] = "The captcha could not be verified. Please try again.",
            ["please_enter_email"] = "Please enter your e-mail address.",
            ["please_enter_valid_email"] = "Please enter a valid e-mail address.",
            ["first_name_required"] = "Please enter your first name.",
            ["last_name_required"] = "Please enter your last name.",
            ["email_required"] = "Please enter your e-mail address.",
            ["not_valid_email"] = "The e-mail address is not valid.",
            ["gender_empty_msg"] = "Please select your gender.",
            ["password_empty_msg"] = "Please enter a password.",
            ["password_minimum_character_msg"] = "The password must have at least 8 characters.",
            ["password_mismatch_msg"] = "The passwords do not match.",
            ["nationality_empty_msg"] = "Please select your nationality.",
            ["please_accept_terms_msg"] = "Please accept the terms and conditions.",
            ["register_sucess_msg"] = "Your account has been created.",
            ["authentication_fail_msg"] = "Authentication failed."
        };

        /// <summary>
        /// The text for key; the key itself when there is none.
        /// </summary>
        public static string GetResourcseValue(string key)
        {
            return key != null && resourceValues.TryGetValue(key, out string value) ? value : key;
        }

        /// <summary>
        /// The two-letter ISO region of a country calling code ("974" or "+974" gives "QA");
        /// empty when the code is unknown.
        /// </summary>
        public static string TwoLetterISOCode(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode) || !int.TryParse(countryCode.Trim().TrimStart('+'), out int callingCode))
                return string.Empty;
            string region = PhoneNumbers.PhoneNumberUtil.GetInstance().GetRegionCodeForCountryCode(callingCode);
            return region == "ZZ" ? string.Empty : region;
        }

        /// <summary>
        /// Makes language ("en", "ar"...) the UI culture the app's texts are read in; English when none
        /// is given. Number and date formats keep the current culture.
        /// </summary>
        public static void SetLocalization(string language)
        {
            var culture = new CultureInfo(string.IsNullOrWhiteSpace(language) ? "en" : language);
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            AppResources.Culture = culture;
        }
    }
}
