// Routes under /Api/General of the back-end stand-in.
namespace Backend;

partial class Server
{
    void MapGeneral(WebApplication app)
    {
        // 1 = current, 2 = a newer version exists (still allowed), 3 = below the minimum.
        app.MapGet("/Api/General/VerifyAPKVersion/{v}", (string v) =>
        {
            var versions = Seed.Versions;
            if (CompareVersions(v, versions.Latest) >= 0)
                return new ApiResponse<string>(1, "You are using the latest version.", versions.Latest);
            if (CompareVersions(v, versions.Min) >= 0)
                return new ApiResponse<string>(2, $"A newer version ({versions.Latest}) of the app is available. Please update.", versions.Latest);
            return new ApiResponse<string>(3, $"This version is no longer supported. Please update the app to version {versions.Latest}.", versions.Latest);
        });

        // The seed's locations of one type (BRANCH, NW_GARAGE, RENT_CAR); an unknown type gets [].
        app.MapGet("/Api/General/GetLocations/{type}", (string type) =>
            Seed.Locations.Where(l => string.Equals(l.LocType, type, StringComparison.OrdinalIgnoreCase)).ToList());

        // The glossary in the asked language (ENG, BL); a language without one gets the English terms.
        app.MapGet("/Api/General/GetGlossaryDetails/{lang}", (string lang) =>
            Seed.Glossary.TryGetValue(lang.ToUpperInvariant(), out var terms) ? terms : Seed.Glossary.GetValueOrDefault("ENG", new()));

        app.MapPost("/Api/General/TellAFriend", (TellAFriendRequest body) =>
        {
            if (string.IsNullOrWhiteSpace(body.Email) || string.IsNullOrWhiteSpace(body.Message))
                return Results.BadRequest(new ApiResponse<string>(0, "Email and Message are required.", null));
            Outbox.Email(body.Email.Trim(), "A friend tells you about us", body.Message);
            return Results.Ok(new ApiResponse<string>(1, "Your message has been sent.", null));
        });

        app.MapPost("/Api/General/ContactUSEmail", (ContactUsRequest body) =>
        {
            if (string.IsNullOrWhiteSpace(body.Feedback))
                return Results.BadRequest(new ApiResponse<string>(0, "Feedback is required.", null));
            Outbox.Email(Seed.ContactInbox, "Feedback from the app", body.Feedback);
            return Results.Ok(new ApiResponse<string>(1, "Your feedback has been sent.", null));
        });
    }

    /// Compares dotted numbers part by part (3 < 3.1 < 10).
    static int CompareVersions(string a, string b)
    {
        var x = a.Split('.');
        var y = b.Split('.');
        for (var i = 0; i < Math.Max(x.Length, y.Length); i++)
        {
            var c = Part(x, i).CompareTo(Part(y, i));
            if (c != 0) return c;
        }
        return 0;
    }

    static long Part(string[] parts, int i) => i < parts.Length && long.TryParse(parts[i], out var n) ? n : 0;
}

public sealed record TellAFriendRequest(string Email, string Message);
public sealed record ContactUsRequest(string Feedback);

/// One office, garage or rent-a-car desk (the apps' MobmLocation); coordinates are strings, as the apps read them.
public sealed class Location
{
    public string LocCode { get; set; }
    public string LocType { get; set; }
    public string LocName { get; set; }
    public string LocTitle { get; set; }
    public string LocAddr1 { get; set; }
    public string LocAddr2 { get; set; }
    public string LocAddr3 { get; set; }
    public string LocPhone { get; set; }
    public string LocFax { get; set; }
    public string LocEmail { get; set; }
    public string LocWorkingTime { get; set; }
    public string LocLatitude { get; set; }
    public string LocLongitude { get; set; }
}

/// One glossary term (the apps' MobmInsuranceGlossary).
public sealed class GlossaryTerm
{
    public string MIG_Title { get; set; }
    public string MIG_Description { get; set; }
}
