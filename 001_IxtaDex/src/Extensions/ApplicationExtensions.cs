using IxtaDex.Helpers;

namespace IxtaDex.Extensions
{
    public static class ApplicationExtensions
    {
        /// <summary>
        /// The country a list value stands for (its calling code such as "+965", or its two-letter
        /// region); ID is the region in lower case, which names the country's flag image.
        /// </summary>
        public static CountryInfo GetCountryInfo(string value)
        {
            return new CountryInfo { ID = CommonMethods.TwoLetterISOCode(value).ToLowerInvariant() };
        }
    }

    public class CountryInfo
    {
        public string ID { get; set; }
    }
}
