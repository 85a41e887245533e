using System.Text.RegularExpressions;

namespace IxtaDex.Shared.Classes
{
    public class CommonRegex
    {
        static readonly Regex emailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// True when the text has the form of an e-mail address (name@domain.tld).
        /// </summary>
        public bool CheckEmailRegex(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && emailRegex.IsMatch(email.Trim());
        }
    }
}
