// Reference data of the back-end stand-in, read from seed.json (versions, drop-down lists with model defaults and rates, blocked IDs),
// and each app's known customer with what the back end already holds for them, put into the stores at start.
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
    /// 003's known customer (Server.AddCustomers).
    public Customer Customer { get; set; }
    /// 001's known customer.
    public IxtaDexCustomer IxtaDexCustomer { get; set; }

    /// The items of a list type, or none for an unknown type.
    public List<LovItem> List(string type) =>
        Lists.FirstOrDefault(l => string.Equals(l.Key, type, StringComparison.OrdinalIgnoreCase)).Value ?? new();

    /// The text shown for a code of a list ("" for no code; the code itself when the list lacks it).
    public string Text(string type, string code) =>
        string.IsNullOrEmpty(code) ? "" : List(type).FirstOrDefault(i => i.Code == code)?.Text ?? code;

    public static Seed Load() =>
        JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Server.Json)!;
}

/// A registered 003 user and the policies issued to them, as the quote store keeps them (the server adds its own fields
/// and numbers). A date field of a policy (its name ends in "Dt") given as a number is that many days from today.
public sealed class Customer
{
    public User User { get; set; }
    public List<Quote> Policies { get; set; } = new();
}

/// A registered 001 user (PasswordHash as the app's log-in sends it) with its vehicles (and their side images by serial
/// number), drivers and paid policies; dates of a policy's body as for 003's.
public sealed class IxtaDexCustomer
{
    public IxtaUser User { get; set; }
    public List<IxtaDexVehicle> Vehicles { get; set; } = new();
    public Dictionary<long, List<IxtaDexPhoto>> VehiclePhotos { get; set; } = new();
    public List<IxtaDexDriver> Drivers { get; set; } = new();
    public List<IxtaDexPolicy> Policies { get; set; } = new();
}

partial class Server
{
    /// Puts the seed's customers into the stores; their policies are numbered, as the routes number theirs, by the year
    /// they were issued.
    void AddCustomers()
    {
        if (Seed.Customer is { } c)
        {
            Users[c.User.CivilId] = c.User;
            foreach (var q in c.Policies)
            {
                Js.FromToday(q.Policy);
                var year = Js.Date(q.Policy, "PolIssDt")?.Year;
                q.QuotNo = $"Q/{q.Lob}/{year}/{q.PolUid:000000}";
                q.Policy["PolNo"] = q.PolNo = $"P/{q.Lob}/{year}/{q.PolUid:000000}";
                SetDocumentAddress(q);
                q.Owner = c.User.CivilId;
                Choose(q, q.Products.SelectMany(p => p.Covers).Where(x => x.Chosen).Select(x => x.Code).ToList());
                _quotes[q.PolUid] = q;
            }
        }
        if (Seed.IxtaDexCustomer is { } x)
        {
            var user = x.User.Mobile;
            IxtaUsers[user] = x.User;
            foreach (var v in x.Vehicles)
            {
                v.User = user;
                v.Photos.AddRange(x.VehiclePhotos.GetValueOrDefault(v.Vehuid ?? 0) ?? new());
            }
            x.Drivers.ForEach(d => d.User = user);
            foreach (var p in x.Policies)
            {
                Js.FromToday(p.Body);
                var year = Date(p.Body, "PolIssDt")?.Year;
                p.User = user;
                p.PolicyNo = $"{year}{p.PolUid:000000}";
                p.Body["PolQuotNo"] = $"Q-{year}-{p.PolUid:000000}";
            }
            IxtaDexVehicles.AddRange(x.Vehicles);
            IxtaDexDrivers.AddRange(x.Drivers);
            IxtaDexPolicyStore.AddRange(x.Policies);
        }
    }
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
