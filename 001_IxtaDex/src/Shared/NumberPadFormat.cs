using System.Linq;

namespace IxtaDex.Shared
{
    /// <summary>
    /// The number pad's text: what was keyed in, and the same shown grouped like a phone number
    /// when it is all digits.
    /// </summary>
    public static class NumberPadFormat
    {
        static readonly char[] specialChars = { '*', '#' };

        /// <summary>
        /// Adds the key to the input and formats the display text again.
        /// </summary>
        public static void FormatKeypadString(string key, ref string inputString, ref string displayText)
        {
            inputString = (inputString ?? string.Empty) + key;
            displayText = Format(inputString);
        }

        /// <summary>
        /// Takes the last key off the input and formats the display text again.
        /// </summary>
        public static void FormatDeletion(ref string inputString, ref string displayText)
        {
            if (!string.IsNullOrEmpty(inputString))
                inputString = inputString.Substring(0, inputString.Length - 1);
            displayText = Format(inputString ?? string.Empty);
        }

        /// <summary>
        /// "1234567" gives "123-4567" and "1234567890" gives "(123) 456-7890"; text with * or #,
        /// shorter than 4 or longer than 10 keys is shown as keyed.
        /// </summary>
        static string Format(string input)
        {
            if (input.IndexOfAny(specialChars) >= 0 || !input.All(char.IsDigit) || input.Length < 4 || input.Length > 10)
                return input;
            if (input.Length < 8)
                return input.Substring(0, 3) + "-" + input.Substring(3);
            return "(" + input.Substring(0, 3) + ") " + input.Substring(3, 3) + "-" + input.Substring(6);
        }
    }
}
