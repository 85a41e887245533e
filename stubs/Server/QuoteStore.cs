// The back-end stand-in's quotes and policies, in memory: what GetQuote prices, SaveQuoteDetails stores, the summary,
// list and renewal routes read (Quotes.cs). Policy, vehicle and vessel bodies are kept as the app sent them (JSON
// objects); the server owns ids, numbers, premiums, status and dates.
using System.Globalization;
using System.Text.Json.Nodes;

namespace Backend;

/// A quote or policy. Status: Draft (priced, not saved), Q (saved quote), Referred (waiting for approval), P (issued).
public sealed class Quote
{
    public long PolUid { get; init; }
    public long? VehUid { get; init; }
    /// Line of business: 10 motor (bikes too), 20 boat, 30 home, 40 travel, 50 domestic workers.
    public string Lob { get; init; } = "";
    public string QuotNo { get; set; } = "";
    public string PolNo { get; set; }
    public string Status { get; set; } = "Draft";
    /// The civil ID of the user who saved it (the signed-in user, else the insured).
    public string Owner { get; set; }
    /// The policy this quote renews.
    public long? RenewalOf { get; init; }
    public JsonObject Policy { get; set; } = Js.Obj();
    public JsonObject Vehicle { get; set; }
    public JsonObject Shipment { get; set; }
    public JsonArray Passengers { get; set; } = new();
    /// The photos sent with the quote (kept, not served back).
    public List<JsonObject> Images { get; set; } = new();
    /// The products and covers priced for this quote; the chosen covers of the chosen product make the premium.
    public List<Product> Products { get; set; } = new();
    /// The insurer must approve it before payment (motor: value over 500,000 or older than 10 years).
    public bool Referable { get; set; }
    public DateTime Updated { get; set; }

    public bool IsOpen => Status is "Draft" or "Q";
    public bool IsIssued => Status == "P";
    public bool IsBike => Lob == "10" && Js.Str(Vehicle, "VehBodyType") == "030";
    /// The line as the app's lists and tiles name it: 11 for a bike.
    public string LobCode => IsBike ? "11" : Lob;
    public Product Chosen => Products.FirstOrDefault(p => p.Code == Js.Str(Policy, "PolProdCode"));
    public double NetPremium => Math.Round(Chosen?.Covers.Where(c => c.Chosen).Sum(c => c.Prem) ?? 0, 2);
}

public sealed class Product
{
    public string Code { get; init; } = "";
    public string Desc { get; init; } = "";
    public string Deductible { get; init; } = "0";
    public List<Cover> Covers { get; init; } = new();
}

/// Flag: BC/DC/IC are always part of the product, IB is included at no charge, OC is optional.
public sealed class Cover
{
    public string Code { get; init; } = "";
    public string Desc { get; init; } = "";
    public string Flag { get; init; } = "BC";
    public double Prem { get; init; }
    public bool Highlight { get; init; }
    public bool Chosen { get; set; }

    public bool Included => Flag is "BC" or "DC" or "IC";
}

/// A user's quote or policy, as the dashboard's recent quotes and renewals need it (see Server.QuotesOf).
public sealed record UserQuote(long PolUid, string LobCode, string Status, string QuotNo, string PolNo,
    DateTime? PolFmDt, DateTime? PolToDt, bool DueForRenewal, DateTime Updated);

partial class Server
{
    readonly Dictionary<long, Quote> _quotes = new();
    long _lastPolUid = 1000, _lastVehUid = 5000, _lastQuotNo, _lastPolNo;

    /// For tests only (payment never issues anything): issues a saved quote as a policy running from `from` (default
    /// today) for twelve months, as the insurer would once paid. Returns the policy number.
    public string IssuePolicy(long polUid, DateTime? from = null)
    {
        lock (_quotes)
        {
            var q = _quotes[polUid];
            var start = (from ?? DateTime.Today).Date;
            q.Status = "P";
            q.PolNo = $"P/{q.Lob}/{start:yyyy}/{++_lastPolNo:000000}";
            q.Policy["PolNo"] = q.PolNo;
            SetDocumentAddress(q);
            Js.SetDate(q.Policy, "PolIssDt", DateTime.Now);
            Js.SetDate(q.Policy, "PolFmDt", start);
            Js.SetDate(q.Policy, "PolToDt", start.AddMonths(12).AddDays(-1));
            q.Updated = DateTime.Now;
            return q.PolNo;
        }
    }

    /// Where a quote's or policy's document is served (Quotes.cs, /files/{poluid}.pdf).
    string DocumentUrl(Quote q) => $"{BaseUrl}/files/{q.PolUid}.pdf";

    /// The travel summary opens an issued policy's PolRiskDescription as its document's address.
    void SetDocumentAddress(Quote q)
    {
        if (q.LobCode == "40") q.Policy["PolRiskDescription"] = DocumentUrl(q);
    }

    /// A user's saved quotes and issued policies (owned by, or insuring, that civil ID), newest first: for the
    /// dashboard's FetchRecentQuotes.
    public IReadOnlyList<UserQuote> QuotesOf(string civilId)
    {
        lock (_quotes)
            return _quotes.Values.Where(q => q.Status != "Draft" && Belongs(q, civilId))
                .OrderByDescending(q => q.Updated)
                .Select(q => new UserQuote(q.PolUid, q.LobCode, q.Status, q.QuotNo, q.PolNo, Js.Date(q.Policy, "PolFmDt"),
                    Js.Date(q.Policy, "PolToDt"), DueForRenewal(q), q.Updated))
                .ToList();
    }

    static bool Belongs(Quote q, string civilId) =>
        !string.IsNullOrEmpty(civilId) && (q.Owner == civilId || Js.Str(q.Policy, "PolAssrCivilId") == civilId);

    /// Issued, ending between 30 days ago and 45 days ahead, and not renewed yet.
    bool DueForRenewal(Quote q)
    {
        if (!q.IsIssued || Js.Date(q.Policy, "PolToDt") is not { } to) return false;
        return to.Date >= DateTime.Today.AddDays(-30) && to.Date <= DateTime.Today.AddDays(45)
               && !_quotes.Values.Any(r => r.RenewalOf == q.PolUid);
    }

    Quote Find(long polUid) { lock (_quotes) return _quotes.GetValueOrDefault(polUid); }
}

/// Reading the app's JSON leniently: names in any case, numbers also as strings, dates with or without an offset.
static class Js
{
    static readonly JsonNodeOptions s_insensitive = new() { PropertyNameCaseInsensitive = true };

    /// A case-insensitive copy of o (an empty object for null).
    public static JsonObject Obj(JsonNode o = null) => JsonNode.Parse(o?.ToJsonString() ?? "{}", s_insensitive) as JsonObject ?? new JsonObject(s_insensitive);

    public static async Task<JsonObject> Read(HttpRequest request)
    {
        try { return await JsonNode.ParseAsync(request.Body, s_insensitive) as JsonObject ?? Obj(); }
        catch (System.Text.Json.JsonException) { return Obj(); }
    }

    public static string Str(JsonObject o, string name) => o?[name] is JsonValue v
        ? v.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')
        : null;

    public static double Num(JsonObject o, string name) =>
        double.TryParse(Str(o, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

    public static bool Bool(JsonObject o, string name) => o?[name] is JsonValue v && v.TryGetValue<bool>(out var b) && b;

    /// The date as written (an offset is dropped, not converted).
    public static DateTime? Date(JsonObject o, string name) =>
        DateTimeOffset.TryParse(Str(o, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.DateTime : null;

    public static void SetDate(JsonObject o, string name, DateTime d) =>
        o[name] = d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

    /// Each date field (a name ending in "Dt") given as a number of days becomes that day counted from today.
    public static void FromToday(JsonObject o)
    {
        foreach (var (name, value) in o.ToList())
            if (name.EndsWith("Dt", StringComparison.OrdinalIgnoreCase) && value is JsonValue v && v.TryGetValue<int>(out var days))
                SetDate(o, name, DateTime.Today.AddDays(days));
    }

    public static string Day(DateTime? d) => d?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? "";

    public static string Qar(double amount) => "QAR " + amount.ToString("#,##0.00", CultureInfo.InvariantCulture);
}
