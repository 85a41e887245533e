using System.Text.RegularExpressions;

namespace Abs.Validations
{
    /// <summary>
    /// Input checks used by the product view models before they call the server.
    /// </summary>
    public static class Validations
    {
        /// <summary>
        /// True when the civil ID is not usable: empty, or not the 11 digits of a Qatar ID.
        /// </summary>
        public static bool IsInvalidCivilId(string civilId)
        {
            return string.IsNullOrEmpty(civilId) || !Regex.IsMatch(civilId, "^[0-9]{11}$");
        }

        /// <summary>
        /// True when the text is not empty and holds only the letters A-Z/a-z and the digits 0-9.
        /// </summary>
        public static bool HasOnlyAlphaNum(this string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "^[a-zA-Z0-9]+$");
        }

        /// <summary>
        /// True for a vehicle identification number: 17 letters and digits, without I, O and Q.
        /// </summary>
        public static bool IsValidChasisNo(string chasisNo)
        {
            return !string.IsNullOrEmpty(chasisNo) && Regex.IsMatch(chasisNo, "^[A-HJ-NPR-Z0-9]{17}$", RegexOptions.IgnoreCase);
        }
    }
}
