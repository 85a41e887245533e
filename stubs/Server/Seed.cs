// Reference data of the back-end stand-in, read from seed.json (versions now; LOVs, locations, glossary, rates to come).
using System.Text.Json;

namespace Backend;

public sealed class Seed
{
    public Versions Versions { get; set; } = new();
    /// Offices (BRANCH), connected garages (NW_GARAGE) and rent-a-car desks (RENT_CAR).
    public List<Location> Locations { get; set; } = new();
    /// Glossary terms per language code (ENG, BL).
    public Dictionary<string, List<GlossaryTerm>> Glossary { get; set; } = new();
    /// Where the contact page's feedback goes.
    public string ContactInbox { get; set; } = "";

    public static Seed Load() =>
        JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Server.Json)!;
}

/// Latest = the newest app version; Min = the oldest one still allowed.
public sealed class Versions
{
    public string Latest { get; set; } = "";
    public string Min { get; set; } = "";
}
