/*
 * Maps between region display names and two-letter ISO codes by building a RegionInfo for every
 * specific culture .NET knows and scanning the results.
 */
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using IxtaDex.Models;

namespace IxtaDex.Utils;

public static class CountryUtils
{
    public static List<ComboboxItem> GetAllCountryNames()
    {
        // Duplicates are not removed, so a region shared by several cultures appears once per
        // culture.
        return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(culture => new RegionInfo(culture.Name)).Select(info => info.DisplayName).OrderBy(countryName => countryName).Select(countryName => new ComboboxItem
        {
            Text = countryName
        }).ToList();
    }

    public static string GetCountryCodeFromCountryText(string countryName)
    {
        // The match is exact and case-sensitive. If no region matches, FirstOrDefault yields null
        // and reading the property throws. GetCountryName behaves the same way.
        return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select((CultureInfo culture) => new RegionInfo(culture.LCID)).FirstOrDefault(info => info.DisplayName == countryName)!.TwoLetterISORegionName;
    }

    public static string GetCountryName(string isoCountryCode)
    {
        return CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select((CultureInfo culture) => new RegionInfo(culture.LCID)).FirstOrDefault(info => info.TwoLetterISORegionName == isoCountryCode)!.DisplayName;
    }
}
