// The back-end stand-in's pricing: the products and covers each line of business offers, priced by simple stated
// rules from the quote's inputs. Rates that are reference data (travel zones, worker types) come from seed.json.
using System.Text.Json.Nodes;

namespace Backend;

/// What pricing gives: the products offered and whether the insurer must approve, or why no quote can be given.
public sealed record Priced(List<Product> Products, bool Referable, string Error = null);

public static class Pricing
{
    public static Priced Price(Seed seed, string lob, JsonObject policy, JsonObject vehicle, JsonObject shipment) => lob switch
    {
        "10" => Motor(vehicle),
        "20" => Boat(policy, shipment),
        "30" => Home(policy),
        "40" => Travel(seed, policy),
        "50" => Domestic(seed, policy),
        _ => new Priced(null, false, "This line of business is not offered."),
    };

    /// Third party T = 400 / 550 / 750 for up to 4 / up to 6 / more cylinders, a bike 250. Comprehensive (not for bikes,
    /// only with a vehicle value SI): own damage max(1500, SI x 2.5% / 3% / 3.5% for ages up to 3 / up to 7 / older),
    /// off-road 10% of own damage. Referred when SI is over 500,000 or the vehicle is older than 10 years.
    static Priced Motor(JsonObject v)
    {
        if (string.IsNullOrEmpty(Js.Str(v, "VehMake")) || string.IsNullOrEmpty(Js.Str(v, "VehModel")))
            return new Priced(null, false, "Please choose the vehicle make and model.");
        if (!int.TryParse(Js.Str(v, "VehManfYear"), out var year))
            return new Priced(null, false, "Please choose the year of manufacture.");
        var bike = Js.Str(v, "VehBodyType") == "030";
        var age = Math.Max(0, DateTime.Today.Year - year);
        var si = Js.Num(v, "VehValue");
        var cylinders = (int)Js.Num(v, "VehNoOfCylinder");
        var tpl = bike ? 250 : cylinders <= 4 ? 400 : cylinders <= 6 ? 550 : 750;
        var products = new List<Product>
        {
            new() { Code = "10001", Desc = "Third Party Liability", Deductible = "0", Covers =
            {
                new() { Code = "TPL", Desc = "Third Party Liability", Flag = "BC", Prem = tpl },
                new() { Code = "RSA", Desc = "Roadside Assistance", Flag = "OC", Prem = 100 },
            } },
        };
        if (si > 0 && !bike)
        {
            var od = Math.Round(Math.Max(1500, si * (age <= 3 ? 0.025 : age <= 7 ? 0.03 : 0.035)), 2);
            products.Add(new() { Code = "10002", Desc = "Comprehensive", Deductible = "1000", Covers =
            {
                new() { Code = "OD", Desc = "Own Damage", Flag = "BC", Prem = od, Highlight = true },
                new() { Code = "TPL", Desc = "Third Party Liability", Flag = "BC", Prem = tpl },
                new() { Code = "RSA", Desc = "Roadside Assistance", Flag = "OC", Prem = 100 },
                new() { Code = "PAD", Desc = "Personal Accident (Driver)", Flag = "OC", Prem = 150 },
                new() { Code = "ORD", Desc = "Off-road Cover", Flag = "OC", Prem = Math.Round(od * 0.10, 2) },
            } });
        }
        return new Priced(products, si > 500_000 || age > 10);
    }

    /// Liability 600 always; hull cover (not for usage 1002, only with a sum insured) max(1000, SI x 1.5%), a quarter
    /// more for a vessel older than 10 years.
    static Priced Boat(JsonObject p, JsonObject s)
    {
        if (string.IsNullOrEmpty(Js.Str(s, "ShipVesType")) || string.IsNullOrEmpty(Js.Str(s, "ShipVesUsage")))
            return new Priced(null, false, "Please choose the vessel type and usage.");
        if (!int.TryParse(Js.Str(s, "ShipVesYearBuilt"), out var built))
            return new Priced(null, false, "Please choose the year the vessel was built.");
        var si = Js.Num(p, "PolLcSi1");
        var products = new List<Product>
        {
            new() { Code = "20001", Desc = "Third Party Liability", Covers = { new() { Code = "LIA", Desc = "Third Party Liability", Flag = "BC", Prem = 600 } } },
        };
        if (si > 0 && Js.Str(s, "ShipVesUsage") != "1002")
        {
            var hull = Math.Max(1000, si * 0.015) * (DateTime.Today.Year - built > 10 ? 1.25 : 1);
            products.Add(new() { Code = "20002", Desc = "Hull and Liability", Covers =
            {
                new() { Code = "HUL", Desc = "Hull and Machinery", Flag = "BC", Prem = Math.Round(hull, 2), Highlight = true },
                new() { Code = "LIA", Desc = "Third Party Liability", Flag = "BC", Prem = 600 },
                new() { Code = "EFF", Desc = "Personal Effects", Flag = "OC", Prem = 200 },
            } });
        }
        return new Priced(products, false);
    }

    /// Building max(250, value x 0.10%), contents (when they have a value) 0.25% of it, jewellery 1% of its value when asked for,
    /// liability 150 optional.
    static Priced Home(JsonObject p)
    {
        var value = Js.Num(p, "PolInsuredValue");
        if (value <= 0) return new Priced(null, false, "Please enter the value of the building.");
        var covers = new List<Cover>
        {
            new() { Code = "BLD", Desc = "Building", Flag = "BC", Prem = Math.Round(Math.Max(250, value * 0.001), 2), Highlight = true },
        };
        if (Js.Num(p, "PolContentsValue") > 0)
            covers.Add(new() { Code = "CNT", Desc = "Contents", Flag = "BC", Prem = Math.Round(Js.Num(p, "PolContentsValue") * 0.0025, 2) });
        if (Js.Str(p, "PolJewlerryCoverYn") == "Y")
            covers.Add(new() { Code = "JWL", Desc = "Jewellery", Flag = "IC", Prem = Math.Round(Js.Num(p, "PolJewlerryInsuredValue") * 0.01, 2) });
        covers.Add(new() { Code = "LIA", Desc = "Personal Liability", Flag = "OC", Prem = 150 });
        return new Priced(new List<Product> { new() { Code = "30001", Desc = "Home Contents and Building", Covers = covers } }, false);
    }

    /// z = the zone's daily rate, d = days, n = travellers. Standard: z.d.n; Premium: 1.6 z.d.n plus cancellation 40 n
    /// (optional); winter sports half the base premium when asked for.
    static Priced Travel(Seed seed, JsonObject p)
    {
        var zone = seed.List("TRAVEL_ZONES").FirstOrDefault(z => z.Code == Js.Str(p, "PolTravelZone"));
        if (zone?.Rate is not { } z) return new Priced(null, false, "Please choose the travel zone.");
        if (!int.TryParse(Js.Str(p, "PolicyPeriodTrvl"), out var d) || d <= 0) return new Priced(null, false, "Please choose the period of travel.");
        var n = (int)Js.Num(p, "PolNoTravellers");
        if (n < 1) return new Priced(null, false, "Please enter the number of travellers.");
        var sports = Js.Str(p, "PolTrvSportsActivityYn") == "Y";
        Product Plan(string code, string desc, double factor, bool cancellation)
        {
            var basePrem = Math.Round(factor * z * d * n, 2);
            var product = new Product { Code = code, Desc = desc, Covers = { new() { Code = "MED", Desc = "Medical Expenses and Assistance", Flag = "BC", Prem = basePrem, Highlight = cancellation } } };
            if (sports) product.Covers.Add(new() { Code = "SPT", Desc = "Sports Activities", Flag = "IC", Prem = Math.Round(basePrem * 0.5, 2) });
            if (cancellation) product.Covers.Add(new() { Code = "CAN", Desc = "Trip Cancellation", Flag = "OC", Prem = 40 * n });
            return product;
        }
        return new Priced(new List<Product> { Plan("40001", "Standard", 1, false), Plan("40002", "Premium", 1.6, true) }, false);
    }

    /// The worker type's yearly rate (300 for a type without one) for the months chosen.
    static Priced Domestic(Seed seed, JsonObject p)
    {
        var type = Js.Str(p, "PolWorkerType");
        if (string.IsNullOrEmpty(type)) return new Priced(null, false, "Please choose the type of worker.");
        if (!int.TryParse(Js.Str(p, "PolPeriod"), out var months) || months <= 0) return new Priced(null, false, "Please choose the policy period.");
        var rate = seed.List("DOM_WORKER_TYPE").FirstOrDefault(w => w.Code == type)?.Rate ?? 300;
        return new Priced(new List<Product>
        {
            new() { Code = "50001", Desc = "Domestic Worker Cover", Covers =
                { new() { Code = "DWC", Desc = "Domestic Worker Cover", Flag = "BC", Prem = Math.Round(rate * months / 12, 2), Highlight = true } } },
        }, false);
    }
}
