using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// The login screen's helpers: messages, phone-number check, password hashing and the page
    /// fade.
    /// </summary>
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

        /// <summary>
        /// Shows the message as a short toast.
        /// </summary>
        public static void ToastMessageAlert(string message)
        {
            UserDialogs.Instance.Toast(message);
        }

        /// <summary>
        /// Checks the number for the region (two-letter ISO code): AppConstant.INVALID_MOBILE_NO
        /// when it is no valid number there, otherwise the number in international form.
        /// </summary>
        public static Task<string> ValidatePhoneNumber(string isoCode, string mobileNo)
        {
            var util = PhoneNumbers.PhoneNumberUtil.GetInstance();
            string region = string.IsNullOrEmpty(isoCode) ? null : isoCode.ToUpperInvariant();
            string number = (mobileNo ?? string.Empty).Trim();

            foreach (string candidate in new[] { number, number.StartsWith("+") ? null : "+" + number })
            {
                if (string.IsNullOrEmpty(candidate))
                    continue;
                try
                {
                    var parsed = util.Parse(candidate, region);
                    if (util.IsValidNumber(parsed))
                        return Task.FromResult(util.Format(parsed, PhoneNumbers.PhoneNumberFormat.E164));
                }
                catch (PhoneNumbers.NumberParseException)
                {
                }
            }
            return Task.FromResult(AppConstant.INVALID_MOBILE_NO);
        }

        /// <summary>
        /// The MD5 of the text's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string GetMD5(string text)
        {
            using (var md5 = MD5.Create())
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }

        /// <summary>
        /// The SHA-256 of the text's UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string _ComputeHash(string text)
        {
            using (var sha = SHA256.Create())
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty)));
        }

        /// <summary>
        /// Fades the current page out and in again (at most half a second).
        /// </summary>
        public static async Task FadeAnimate()
        {
            Page page = Application.Current?.MainPage;
            if (page == null)
                return;

            await Task.WhenAny(FadeOutIn(page), Task.Delay(500));
            page.Opacity = 1;
        }

        /// <summary>
        /// Shows the message with an OK button and waits until it is closed.
        /// </summary>
        public static Task DisplayAlert(string message)
        {
            return Application.Current.MainPage.DisplayAlert(string.Empty, message, "OK");
        }

        static async Task FadeOutIn(Page page)
        {
            await page.FadeTo(0.4, 150);
            await page.FadeTo(1, 150);
        }

        static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                builder.Append(b.ToString("x2"));
            return builder.ToString();
        }
    }
}
