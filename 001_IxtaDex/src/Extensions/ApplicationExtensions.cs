using System;
using System.Linq;

namespace IxtaDex.Extensions
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The country a value names: its two-letter code, its calling code or its name, from the
        /// app's country list; null when none matches.
        /// </summary>
        public static CountryInfo GetCountryInfo(string value)
        {
            if (string.IsNullOrWhiteSpace(value) || App.listAllCountryModel == null)
                return null;
            string key = value.Trim().TrimStart('+');
            var country = App.listAllCountryModel.FirstOrDefault(c =>
                string.Equals(c.Iso, key, StringComparison.OrdinalIgnoreCase) ||
                c.Code == key ||
                string.Equals(c.Name, key, StringComparison.OrdinalIgnoreCase));
            return country == null ? null : new CountryInfo { ID = country.Iso };
        }
    }

    public class CountryInfo
    {
        /// <summary>
        /// Two-letter code of the country, upper case.
        /// </summary>
        public string ID { get; set; }
    }
}
