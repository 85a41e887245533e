using System.Linq;

namespace IxtaDex.Custom
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when the text is not empty and holds only letters and digits.
        /// </summary>
        public static bool IsAlphaNumeric(this string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(char.IsLetterOrDigit);
        }
    }
}
