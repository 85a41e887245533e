// Reference data of the back-end stand-in, read from seed.json (versions now; LOVs, locations, glossary, rates to come).
using System.Text.Json;

namespace Backend;

public sealed partial class Seed
{
    public Versions Versions { get; set; } = new();

    public static Seed Load() =>
        JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Server.Json)!;
}

/// Latest = the newest app version; Min = the oldest one still allowed.
public sealed class Versions
{
    public string Latest { get; set; } = "";
    public string Min { get; set; } = "";
}
