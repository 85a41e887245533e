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
