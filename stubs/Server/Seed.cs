// Reference data of the back-end stand-in, read from seed.json (versions, drop-down lists with model defaults and rates, blocked IDs).
using System.Text.Json;

namespace Backend;

public sealed partial class Seed
{
    public Versions Versions { get; set; } = new();
    /// Offices (BRANCH), connected garages (NW_GARAGE) and rent-a-car desks (RENT_CAR).
    public List<Location> Locations { get; set; } = new();
    /// Glossary terms per language code (ENG, BL).
    public Dictionary<string, List<GlossaryTerm>> Glossary { get; set; } = new();
    /// Where the contact page's feedback goes.
    public string ContactInbox { get; set; } = "";
    /// Drop-down lists by type (MOT_VEH_MAKE, NATIONALITY...), as GetDropdownList serves them.
    public Dictionary<string, List<LovItem>> Lists { get; set; } = new();
    /// Civil IDs the insurer refuses (GetQuote says no, GetDataFromCrm answers AssrCivilIdblockYN "1").
    public List<string> BlockedCivilIds { get; set; } = new();
    /// The medical network's hospitals, clinics, pharmacies and laboratories (the medical network search).
    public List<Hospital> Hospitals { get; set; } = new();

    /// The items of a list type, or none for an unknown type.
    public List<LovItem> List(string type) =>
        Lists.FirstOrDefault(l => string.Equals(l.Key, type, StringComparison.OrdinalIgnoreCase)).Value ?? new();

    /// The text shown for a code of a list ("" for no code; the code itself when the list lacks it).
    public string Text(string type, string code) =>
        string.IsNullOrEmpty(code) ? "" : List(type).FirstOrDefault(i => i.Code == code)?.Text ?? code;

    public static Seed Load() =>
        JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Server.Json)!;
}

/// One drop-down item. Parent: the parent code(s) it belongs to, comma-separated (a make's models and bodies,
/// a zone's countries). Model rows also hold the model's defaults (Body, Seats, Cylinders, Plate); Rate is the
/// daily rate of a travel zone or the yearly rate of a domestic worker type.
public sealed class LovItem
{
    public string Code { get; set; } = "";
    public string Text { get; set; } = "";
    public string Parent { get; set; }
    public string Body { get; set; }
    public string Seats { get; set; }
    public string Cylinders { get; set; }
    public string Plate { get; set; }
    public double? Rate { get; set; }

    public bool Under(string parent) => Parent != null && Parent.Split(',').Contains(parent, StringComparer.OrdinalIgnoreCase);
}

/// Latest = the newest app version; Min = the oldest one still allowed.
public sealed class Versions
{
    public string Latest { get; set; } = "";
    public string Min { get; set; } = "";
}
