// What the package stand-ins' devices answer, as the `photo`, `finger`, `location` and `answer` commands set it.
using System.Globalization;
using Xamarin.Essentials;

partial class Program
{
    static partial void SetPhoto(string path) => Plugin.Media.CrossMedia.PhotoPath = path;
    static partial void SetFinger(bool ok) => Plugin.Fingerprint.CrossFingerprint.Answer =
        ok ? Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Succeeded
           : Plugin.Fingerprint.Abstractions.FingerprintAuthenticationResultStatus.Failed;
    static partial void SetAnswer(string answer) => Acr.UserDialogs.UserDialogs.NextAnswer = answer;

    /// "LAT LON Locality, AdminArea, CC": the GPS's position, and the geocoder's one placemark for that position only
    /// (its country name from the country code, as a geocoder gives both).
    static partial void SetLocation(string position)
    {
        var words = position.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var place = words.Length == 3 ? words[2].Split(',', StringSplitOptions.TrimEntries) : [];
        if (place.Length != 3 || !double.TryParse(words[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
            || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
            throw new Headless.Screen.Miss("location LAT LON Locality, AdminArea, CountryCode");
        var placemark = new Placemark { Locality = place[0], AdminArea = place[1], CountryCode = place[2].ToUpperInvariant() };
        try { placemark.CountryName = new RegionInfo(placemark.CountryCode).EnglishName; } catch (ArgumentException) { }
        Geolocation.DeviceLocation = new Location(lat, lon);
        Geocoding.Placemarks = (la, lo) => la == lat && lo == lon ? [placemark] : [];
    }
}
