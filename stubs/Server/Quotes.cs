// Routes of the back-end stand-in for quotes and policies (drop-down lists, model defaults, CRM data, GetQuote,
// SaveQuoteDetails, the summary, list, renewal and e-mail routes, the guest OTP), the payment gateway stand-in (always
// unpaid) and the policy documents (/files/{poluid}.pdf). State: QuoteStore.cs; prices: Pricing.cs.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Backend;

partial class Server
{
    // The user store (Accounts.cs) may fill these: the civil ID a log-in token belongs to, and a user's contact details.
    // Left out, a quote belongs to its insured and the CRM data come from the quotes alone.
    partial void UserOfToken(string token, ref string civilId);
    partial void UserContact(string civilId, ref string name, ref string email, ref string mobile);

    static readonly Dictionary<string, string> s_lobNames = new()
    {
        ["10"] = "Motor", ["11"] = "Bike", ["20"] = "Pleasure Boat", ["30"] = "Home", ["40"] = "Travel", ["50"] = "Domestic Worker",
    };

    void MapQuotes(WebApplication app)
    {
        // ---- reference data ----
        app.MapGet("/api/General/GetDropdownList/{type}", (string type) => DropDown(type, null));
        app.MapGet("/api/General/GetDropdownList/{type}/{parent}", (string type, string parent) => DropDown(type, parent));

        app.MapGet("/Api/Policy/FetchDetailsbyModel/{make}/{model}", (string make, string model) =>
        {
            var row = Seed.List("MOT_VEH_MODEL").Concat(Seed.List("MOT_BIKE_MODEL")).FirstOrDefault(m => m.Code == model && m.Under(make));
            return row == null ? Results.NotFound()
                : Results.Ok(new { VehBodyType = row.Body, VehNoPassenger = row.Seats, VehCylinder = row.Cylinders, VehPlateType = row.Plate });
        });

        // The insured's details for a civil ID: the user's (if the user store knows them) over the latest saved quote's.
        // Only when both dates are known (the app parses them unchecked); a blocked ID is always answered.
        app.MapGet("/Api/Policy/GetDataFromCrm/{civilId}", (string civilId) =>
        {
            if (Seed.BlockedCivilIds.Contains(civilId)) return Results.Ok(new { AssrCivilIdblockYN = "1" });
            JsonObject p;
            lock (_quotes)
                p = _quotes.Values.Where(q => q.Status != "Draft" && Js.Str(q.Policy, "PolAssrCivilId") == civilId)
                    .OrderByDescending(q => q.Updated).FirstOrDefault()?.Policy;
            string name = Js.Str(p, "PolAssrName"), email = Js.Str(p, "PolAssrEmail"), mobile = Js.Str(p, "PolAssrMobile");
            UserContact(civilId, ref name, ref email, ref mobile);
            var dob = Js.Date(p, "PolAssrDob");
            var qidExpiry = Js.Date(p, "PolAssrQidExpdt");
            if (dob == null || qidExpiry == null) return Results.NotFound();
            return Results.Ok(new
            {
                AssrCivilIdblockYN = "0", AssrName = name, AssrEmail = email, AssrMobile = mobile,
                AssrAddr1 = Js.Str(p, "polAssrAddr1"), AssrPobox = Js.Str(p, "PolAssrPobox"), AssrOccupation = Js.Str(p, "PolAssrProffesion"),
                AssrDateOfBirth = Js.Day(dob), AssrQidExpdt = Js.Day(qidExpiry),
            });
        });

        // ---- quotes ----
        app.MapPost("/Api/Policy/GetQuote", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            var policy = Js.Obj(body["PropMobtPolicy"]);
            var vehicle = body["PropMobtVehicle"] is JsonObject v ? Js.Obj(v) : null;
            var shipment = body["PropMobtShipment"] is JsonObject s ? Js.Obj(s) : null;
            var lob = Js.Str(policy, "PolLobCode") ?? "";
            var civilId = Js.Str(policy, "PolAssrCivilId") ?? "";
            if (!Regex.IsMatch(civilId, "^[0-9]{11}$")) return Refuse("Please enter a valid Qatar ID (11 digits).");
            if (Seed.BlockedCivilIds.Contains(civilId)) return Refuse("This Qatar ID cannot be insured online. Please contact us.");
            var priced = Pricing.Price(Seed, lob, policy, vehicle, shipment);
            if (priced.Error != null) return Refuse(priced.Error);
            lock (_quotes)
            {
                // an open quote of the same line is priced again (edit); anything else starts a new quote
                var q = _quotes.GetValueOrDefault((long)Js.Num(policy, "PolUid"));
                if (q is not { IsOpen: true } || q.Lob != lob)
                {
                    q = new Quote
                    {
                        PolUid = ++_lastPolUid, Lob = lob, QuotNo = $"Q/{lob}/{DateTime.Today:yyyy}/{++_lastQuotNo:000000}",
                        VehUid = vehicle != null || shipment != null ? ++_lastVehUid : null,
                    };
                    _quotes[q.PolUid] = q;
                }
                var chosen = q.Chosen?.Covers.Where(c => c.Chosen).Select(c => c.Code).ToList() ?? new List<string>();
                q.Policy = policy;
                q.Vehicle = vehicle;
                q.Shipment = shipment;
                q.Products = priced.Products;
                q.Referable = priced.Referable;
                Choose(q, chosen);
                q.Updated = DateTime.Now;
                return Results.Ok(new ApiResponse<object>(1, $"Quote {q.QuotNo}", QuoteResp(q)));
            }
        });

        // Stores the quote as the app has it now, re-priced here from the covers chosen (SelectedYn, the check box; else
        // CvrSelectedYn "Y"); the app's figures are not taken.
        app.MapPost("/Api/Policy/SaveQuoteDetails", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            var policy = Js.Obj(body["PropMobtPolicy"]);
            var token = TokenUser(request);
            lock (_quotes)
            {
                var q = _quotes.GetValueOrDefault((long)Js.Num(policy, "PolUid"));
                if (q == null) return Refuse("No such quote. Please get a quote first.");
                if (!q.IsOpen) return Refuse(q.IsIssued ? "This policy is already issued." : "This quote is waiting for approval.");
                var product = q.Products.FirstOrDefault(p => p.Code == Js.Str(policy, "PolProdCode"));
                if (product == null) return Refuse("Please choose one of the products offered.");
                var picked = (body["CoverDetails"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
                    .Where(c => c["SelectedYn"] is JsonValue ? Js.Bool(c, "SelectedYn") : Js.Str(c, "CvrSelectedYn") == "Y")
                    .Where(c => Js.Str(c, "CvrProdCode") is null or "" || Js.Str(c, "CvrProdCode") == product.Code)
                    .Select(c => Js.Str(c, "CvrCode")).ToList();
                q.Policy = policy;
                if (body["PropMobtVehicle"] is JsonObject v) q.Vehicle = Js.Obj(v);
                if (body["PropMobtShipment"] is JsonObject s) q.Shipment = Js.Obj(s);
                q.Passengers = body["PropMobtPassenger"] is JsonArray pas ? (JsonArray)pas.DeepClone() : new JsonArray();
                // a traveller's risk date is the date of birth the cover is rated on (the app's edit reads it back as such)
                foreach (var t in q.Passengers.OfType<JsonObject>()) t["PassRiskDt"] ??= t["PasDob"]?.DeepClone();
                var images = (body["PropMobtImages"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Select(Js.Obj).ToList();
                if (images.Count > 0) q.Images = images;
                Choose(q, picked);
                q.Status = "Q";
                q.Owner = token ?? q.Owner ?? Js.Str(policy, "PolAssrCivilId");
                q.Updated = DateTime.Now;
                return Results.Ok(new ApiResponse<object>(1, $"Quote {q.QuotNo} saved", new { q.QuotNo, Poluid = q.PolUid, Vehuid = q.VehUid, SchProducts = Array.Empty<object>() }));
            }
        });

        app.MapPost("/Api/Policy/UpdateQuoteByType", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            lock (_quotes)
            {
                var q = _quotes.GetValueOrDefault((long)Js.Num(body, "Poluid"));
                if (q == null) return Results.NotFound();
                if (q.IsIssued) return Refuse("This policy is already issued.");
                switch (Js.Str(body, "Type"))
                {
                    case "REFER":
                        q.Status = "Referred";
                        q.Updated = DateTime.Now;
                        return Results.Ok(new ApiResponse<string>(1, $"Quote {q.QuotNo} is referred for approval.", null));
                    case "POL_FM_DT":
                    case "TRVL_FM_DT":
                        // the same roll the app shows: a start already past moves to now, for a year (travel: the trip's days)
                        if ((Js.Date(q.Policy, "PolFmDt") ?? DateTime.MinValue) < DateTime.Now)
                        {
                            var from = DateTime.Now;
                            var days = int.TryParse(Js.Str(q.Policy, "PolicyPeriodTrvl"), out var d) ? d : 0;
                            Js.SetDate(q.Policy, "PolFmDt", from);
                            Js.SetDate(q.Policy, "PolToDt", Js.Str(body, "Type") == "TRVL_FM_DT" ? from.AddDays(days - 1) : from.AddMonths(12).AddDays(-1));
                        }
                        return Results.Ok(new ApiResponse<string>(1, $"Policy from {Js.Day(Js.Date(q.Policy, "PolFmDt"))} to {Js.Day(Js.Date(q.Policy, "PolToDt"))}", null));
                    default:
                        return Results.BadRequest();
                }
            }
        });

        // Saved quote: pay and edit; one the insurer must approve: edit and refer; referred or issued: none; unknown: not found.
        app.MapGet("/Api/Policy/SetSummaryPageBtnVisibility/{id:long}", (long id) =>
        {
            var q = Find(id);
            if (q == null) return Results.NotFound();
            var open = q.Status == "Q";
            return Results.Ok(new { IsVisiblePaymentBtn = open && !q.Referable, IsVisibleEditBtn = open, IsVisibleSubmitBtn = open && q.Referable });
        });

        // ---- policies ----
        app.MapGet("/Api/Policy/FetchPolicy/{id:long}", (long id) =>
        {
            var q = Find(id);
            if (q == null) return Results.NotFound();
            lock (_quotes)
                return Results.Ok(new { PropMobtPolicy = q.Policy.DeepClone(), PropMobtVehicle = q.Vehicle?.DeepClone(), PropMobtShipment = q.Shipment?.DeepClone(), PropMobtPassenger = q.Passengers.DeepClone() });
        });

        // The bare policy; an issued one shows its policy number where the quote number was.
        app.MapGet("/Api/Policy/FetchPolicyCore/{id:long}", (long id) =>
        {
            var q = Find(id);
            if (q == null) return Results.NotFound();
            lock (_quotes)
            {
                var p = q.Policy.DeepClone();
                if (q.IsIssued) p["PolQuotNo"] = q.PolNo;
                return Results.Ok(p);
            }
        });

        app.MapPost("/Api/Policy/GePolicyDetails", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            var q = Find((long)Js.Num(body, "Poluid"));
            if (q == null) return Results.NotFound();
            lock (_quotes) return Results.Ok(Summary(q));
        });

        // Filters: pQuotetype Q (saved or referred quotes), P (issued), R (due for renewal), ALL; pUserId (owner or
        // insured); pRefNum (quote or policy number); pLobCode (11: bikes only). Nothing without pUserId or pRefNum.
        app.MapPost("/Api/Policy/ListPolicy", async (HttpRequest request) =>
        {
            var filters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (var f in (await JsonNode.ParseAsync(request.Body) as JsonArray ?? new JsonArray()).OfType<JsonObject>())
                    if (Js.Str(f, "SearchKey") is { } key && key != "POL_NO" && !string.IsNullOrWhiteSpace(Js.Str(f, "SearchValue")))
                        filters[key] = Js.Str(f, "SearchValue").Trim();
            }
            catch (System.Text.Json.JsonException) { }
            var user = filters.GetValueOrDefault("pUserId");
            var refNum = filters.GetValueOrDefault("pRefNum");
            var type = filters.GetValueOrDefault("pQuotetype") ?? "ALL";
            var lob = filters.GetValueOrDefault("pLobCode");
            lock (_quotes)
            {
                var items = user == null && refNum == null ? new List<Quote>() : _quotes.Values
                    .Where(q => user == null || Belongs(q, user))
                    .Where(q => refNum == null || string.Equals(q.QuotNo, refNum, StringComparison.OrdinalIgnoreCase) || string.Equals(q.PolNo, refNum, StringComparison.OrdinalIgnoreCase))
                    .Where(q => lob == null || q.Lob == lob || q.LobCode == lob)
                    .Where(q => type switch
                    {
                        "Q" => q.Status is "Q" or "Referred",
                        "P" => q.IsIssued,
                        "R" => DueForRenewal(q),
                        _ => q.Status != "Draft",
                    })
                    .OrderByDescending(q => q.Updated).ToList();
                return new ApiResponse<List<object>>(1, $"{items.Count} found", items.Select(q => (object)new
                {
                    q.PolUid, PolNo = q.PolNo ?? q.QuotNo, PolAssrName = Js.Str(q.Policy, "PolAssrName") ?? "",
                    PolFmDt = Js.Date(q.Policy, "PolFmDt"), PolToDt = Js.Date(q.Policy, "PolToDt"),
                    PolProdDesc = q.Chosen?.Desc ?? s_lobNames[q.LobCode] + " insurance", PolProdCode = q.LobCode, PolFlex01 = Flex01(q),
                }).ToList());
            }
        });

        // A new quote renewing an issued policy: from the day after it ends (or today) for a year, the same product and
        // covers priced again. A renewal already started is given back as it is.
        app.MapPost("/Api/Policy/RenewPolicy", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            lock (_quotes)
            {
                var old = _quotes.GetValueOrDefault((long)Js.Num(body, "pPolSysId"));
                if (old is not { IsIssued: true }) return Results.NotFound();
                var q = _quotes.Values.FirstOrDefault(r => r.RenewalOf == old.PolUid && !r.IsIssued);
                if (q == null)
                {
                    var policy = Js.Obj(old.Policy);
                    var from = (Js.Date(old.Policy, "PolToDt") ?? DateTime.Today).Date.AddDays(1);
                    if (from < DateTime.Today) from = DateTime.Today;
                    Js.SetDate(policy, "PolFmDt", from);
                    Js.SetDate(policy, "PolToDt", from.AddMonths(12).AddDays(-1));
                    Js.SetDate(policy, "PolIssDt", DateTime.Now);
                    policy.Remove("PolNo");
                    var priced = Pricing.Price(Seed, old.Lob, policy, old.Vehicle, old.Shipment);
                    if (priced.Error != null) return Refuse(priced.Error);
                    q = new Quote
                    {
                        PolUid = ++_lastPolUid, Lob = old.Lob, QuotNo = $"Q/{old.Lob}/{DateTime.Today:yyyy}/{++_lastQuotNo:000000}",
                        VehUid = old.VehUid, RenewalOf = old.PolUid, Owner = old.Owner, Status = "Q",
                        Policy = policy, Vehicle = old.Vehicle == null ? null : Js.Obj(old.Vehicle), Shipment = old.Shipment == null ? null : Js.Obj(old.Shipment),
                        Passengers = (JsonArray)old.Passengers.DeepClone(), Images = old.Images, Products = priced.Products, Referable = priced.Referable,
                    };
                    Choose(q, old.Chosen?.Covers.Where(c => c.Chosen).Select(c => c.Code).ToList() ?? new List<string>());
                    q.Updated = DateTime.Now;
                    _quotes[q.PolUid] = q;
                }
                return Results.Ok(new { Status = 1, StatusMessage = $"Renewal quote {q.QuotNo}", PropMobtPolicy = q.Policy.DeepClone(), PropMobtVehicle = q.Vehicle?.DeepClone(), PropMobtShipment = q.Shipment?.DeepClone() });
            }
        });

        // E-mails a link to the documents, to the address given, else the insured's.
        app.MapPost("/Api/Policy/SendPolicyEmail", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            var q = Find((long)Js.Num(body, "Poluid"));
            if (q == null) return Results.NotFound();
            string to, name, number;
            lock (_quotes) (to, name, number) = (Js.Str(body, "EmailId") is { Length: > 0 } e ? e : Js.Str(q.Policy, "PolAssrEmail"), Js.Str(q.Policy, "PolAssrName"), q.PolNo ?? q.QuotNo);
            if (string.IsNullOrEmpty(to)) return Refuse("No e-mail address is known for this policy.");
            Outbox.Email(to, $"Your {s_lobNames[q.LobCode]} insurance documents ({number})", $"Dear {name}, your documents: {DocumentUrl(q)}");
            return Results.Ok(new ApiResponse<string>(1, $"Documents sent to {to}", null));
        });

        // A guest opens a quote or renewal with a code sent to the insured's mobile; the app checks it, so it goes back.
        app.MapPost("/Api/General/GenerateRetrieveOTP", async (HttpRequest request) =>
        {
            var body = await Js.Read(request);
            var q = Find(long.TryParse(Js.Str(body, "Refuid"), out var id) ? id : 0);
            if (q == null) return Results.Json(new ApiResponse<string>(0, "No such quote or policy.", null), statusCode: 404);
            var code = RandomNumberGenerator.GetInt32(1000, 10000).ToString(CultureInfo.InvariantCulture);
            string mobile, number;
            lock (_quotes) (mobile, number) = (Js.Str(q.Policy, "PolAssrMobile"), q.PolNo ?? q.QuotNo);
            Outbox.Sms(mobile, $"Your code to open {number} is {code}");
            return Results.Ok(new ApiResponse<string>(1, $"A code is sent to the mobile number of {number}", code));
        });

        // ---- the payment gateway stand-in: nothing is ever paid; it leads back to the quote ----
        app.MapGet("/PAYMENT/PaymentProcess.aspx", (string id) =>
        {
            var q = Find(long.TryParse(id, out var n) ? n : 0);
            if (q == null) return Html("Payment", "<p>No such quote.</p>", 404);
            var cancel = $"/PAYMENT/PolicyCancel.aspx?id={q.PolUid}";
            return Html("Payment", $"<p>Online payment is not available. Quote {Enc(q.QuotNo)} ({Js.Qar(q.NetPremium)}) remains unpaid.</p>"
                + $"<p><a href=\"{cancel}\">Back to the quote</a></p>", 200, cancel);
        });
        app.MapGet("/PAYMENT/PolicyCancel.aspx", (string id) =>
        {
            var q = Find(long.TryParse(id, out var n) ? n : 0);
            return Html("Payment cancelled", q == null ? "<p>No such quote.</p>" : $"<p>Quote {Enc(q.QuotNo)} is not paid.</p>", q == null ? 404 : 200);
        });

        app.MapGet("/files/{poluid:long}.pdf", (long poluid) =>
        {
            var q = Find(poluid);
            if (q == null) return Results.NotFound();
            lock (_quotes) return Results.File(PolicyPdf.Make($"{s_lobNames[q.LobCode]} insurance {q.PolNo ?? q.QuotNo}", Summary(q)), "application/pdf");
        });
    }

    List<object> DropDown(string type, string parent) =>
        Seed.List(type).Where(i => parent == null || i.Under(parent)).Select(i => (object)new { i.Code, i.Text }).ToList();

    static IResult Refuse(string message) => Results.Ok(new ApiResponse<object>(0, message, null));

    string TokenUser(HttpRequest request)
    {
        var token = request.Headers.Authorization.ToString().Split(' ')[0];
        string civilId = null;
        if (token.Length > 0) UserOfToken(token, ref civilId);
        return civilId;
    }

    /// Marks the covers of every product: the included ones, and in the chosen product the optional ones (with a
    /// premium) named in codes; then writes what the server owns into the policy.
    static void Choose(Quote q, List<string> codes)
    {
        foreach (var p in q.Products)
            foreach (var c in p.Covers)
                c.Chosen = c.Included || p == q.Chosen && c.Flag == "OC" && c.Prem > 0 && codes.Contains(c.Code);
        q.Policy["PolUid"] = q.PolUid;
        q.Policy["PolQuotNo"] = q.QuotNo;
        q.Policy["PolLobCode"] = q.Lob;
        q.Policy["PolNetFcPrem"] = q.NetPremium;
        q.Policy["PolNetLcPrem"] = q.NetPremium;
        q.Policy["Polsurplus"] = 0;
        if (q.RenewalOf != null) q.Policy["PolRenewYn"] = "R";
        if (q.Vehicle != null) q.Vehicle["Vehuid"] = q.VehUid;
        if (q.Shipment != null) q.Shipment["ShipUid"] = q.VehUid;
    }

    static object QuoteResp(Quote q) => new
    {
        q.QuotNo, Poluid = q.PolUid, Vehuid = q.VehUid,
        SchProducts = q.Products.Select(p => new
        {
            ProductCode = p.Code, ProductDesc = p.Desc, ProdDeductable = p.Deductible,
            CoverDetails = p.Covers.Select(c => new
            {
                CvrProdCode = p.Code, CvrCode = c.Code, CvrDesc = c.Desc, CvrDisplayText = Js.Qar(c.Prem), CvrFlag = c.Flag,
                CvrPremFc = c.Prem, CvrProdHighlight = c.Highlight ? "Y" : "N", SelectedYn = c.Chosen,
            }),
        }),
    };

    string Flex01(Quote q) => q.Lob switch
    {
        "10" => Js.Str(q.Vehicle, "VehPlateNo") is { Length: > 0 } plate ? plate
            : $"{Seed.Text("MOT_VEH_MAKE", Js.Str(q.Vehicle, "VehMake"))} {ModelText(q)}".Trim(),
        "20" => Js.Str(q.Shipment, "ShipVesName"),
        "40" => Seed.Text("TRVL_CNTRY_VISIT", Js.Str(q.Policy, "PolDestinations")),
        _ => null,
    };

    string ModelText(Quote q) => Seed.Text(q.IsBike ? "MOT_BIKE_MODEL" : "MOT_VEH_MODEL", Js.Str(q.Vehicle, "VehModel"));

    /// The summary sections: the insured, what is insured, the premium (the app shows the last one's lines as details).
    List<QuoteSection> Summary(Quote q)
    {
        var p = q.Policy;
        QuoteSection Section(string name, params (string Caption, string Value)[] lines) =>
            new(name, lines.Where(l => !string.IsNullOrEmpty(l.Value)).Select(l => new SummaryLine(l.Caption, l.Value)).ToList());
        string Money(string name) => Js.Num(p, name) > 0 ? Js.Qar(Js.Num(p, name)) : null;
        var v = q.Vehicle;
        var s = q.Shipment;
        var risk = q.Lob switch
        {
            "10" => Section(q.IsBike ? "Bike" : "Vehicle",
                ("Make", Seed.Text("MOT_VEH_MAKE", Js.Str(v, "VehMake"))), ("Model", ModelText(q)),
                ("Body type", Seed.Text("MOT_VEH_BODY", Js.Str(v, "VehBodyType"))), ("Year of manufacture", Js.Str(v, "VehManfYear")),
                ("Cylinders", Js.Str(v, "VehNoOfCylinder")), ("Seats", Js.Str(v, "VehNoofPassenger")),
                ("Plate type", Seed.Text("PLATE_TYPE", Js.Str(v, "VehPlateType"))), ("Plate number", Js.Str(v, "VehPlateNo")),
                ("Chassis number", Js.Str(v, "VehChasisNo")), ("Engine capacity", Seed.Text("VEH_ENGINE_CC", Js.Str(v, "VehEngineCapacity"))),
                ("Colour", Seed.Text("VEHICLE_COLOR", Js.Str(v, "VehColor"))), ("Mortgaged to", Seed.Text("BANK_NAME", Js.Str(v, "VehMortageBank"))),
                ("Vehicle value", Js.Num(v, "VehValue") > 0 ? Js.Qar(Js.Num(v, "VehValue")) : null)),
            "20" => Section("Vessel",
                ("Vessel name", Js.Str(s, "ShipVesName")), ("Registration number", Js.Str(s, "ShipRegistrationNo")),
                ("Vessel type", Seed.Text("VESSEL_TYPE_MOB", Js.Str(s, "ShipVesType"))), ("Usage", Seed.Text("MOT_USAG_MOB", Js.Str(s, "ShipVesUsage"))),
                ("Year built", Js.Str(s, "ShipVesYearBuilt")), ("Engine type", Seed.Text("ENG_TYPE", Js.Str(s, "ShipEngineType"))),
                ("Horse power", Seed.Text("HP", Js.Str(s, "ShipEngineHorsePower"))), ("Sum insured", Money("PolLcSi1"))),
            "30" => Section("Property",
                ("Building type", Seed.Text("PROP_TYPE", Js.Str(p, "PolBuilddingType"))), ("Zone", Seed.Text("QT_ZONES", Js.Str(p, "PolZone"))),
                ("City", Seed.Text("CITY", Js.Str(p, "PollLocation"))), ("Building value", Money("PolInsuredValue")),
                ("Contents", Seed.Text("HOME_CONTENT", Js.Str(p, "PolMaterialsContents"))), ("Contents value", Money("PolContentsValue")),
                ("Jewellery value", Js.Str(p, "PolJewlerryCoverYn") == "Y" ? Money("PolJewlerryInsuredValue") : null)),
            "40" => Section("Trip",
                ("Zone", Seed.Text("TRAVEL_ZONES", Js.Str(p, "PolTravelZone"))), ("Destination", Seed.Text("TRVL_CNTRY_VISIT", Js.Str(p, "PolDestinations"))),
                ("Days", Js.Str(p, "PolicyPeriodTrvl")), ("Travellers", Js.Str(p, "PolNoTravellers")),
                ("Sports activities", Js.Str(p, "PolTrvSportsActivityYn") == "Y" ? "Yes" : "No"),
                ("Travellers' names", string.Join(", ", q.Passengers.OfType<JsonObject>().Select(t => Js.Str(t, "PasName")).Where(n => !string.IsNullOrEmpty(n))))),
            _ => Section("Worker",
                ("Worker type", Seed.Text("DOM_WORKER_TYPE", Js.Str(p, "PolWorkerType"))), ("Months", Js.Str(p, "PolPeriod")),
                ("Worker's name", Js.Str(p, "PolWorkersName")), ("Passport number", Js.Str(p, "PolWorkersPassportNo")), ("Worker's ID", Js.Str(p, "PolWorkersID"))),
        };
        var chosen = q.Chosen;
        var premium = new List<(string, string)>
        {
            (q.IsIssued ? "Policy number" : "Quote number", q.PolNo ?? q.QuotNo),
            ("Product", chosen?.Desc),
        };
        premium.AddRange(chosen?.Covers.Where(c => c.Chosen).Select(c => (c.Desc, Js.Qar(c.Prem))) ?? Enumerable.Empty<(string, string)>());
        premium.Add(("Net premium", Js.Qar(q.NetPremium)));
        premium.Add(("Period", $"{Js.Day(Js.Date(p, "PolFmDt"))} - {Js.Day(Js.Date(p, "PolToDt"))}"));
        premium.Add(("Status", q.Status switch { "P" => "Issued", "Referred" => "Waiting for approval", "Draft" => "Not saved", _ => q.RenewalOf != null ? "Renewal quote, unpaid" : "Quote, unpaid" }));
        return new List<QuoteSection>
        {
            Section("Insured",
                ("Name", Js.Str(p, "PolAssrName")), ("Qatar ID", Js.Str(p, "PolAssrCivilId")), ("Mobile", Js.Str(p, "PolAssrMobile")),
                ("E-mail", Js.Str(p, "PolAssrEmail")), ("Nationality", Seed.Text("NATIONALITY", Js.Str(p, "PolAssrNation"))),
                ("Occupation", Seed.Text("INS_OCCUPATION", Js.Str(p, "PolAssrProffesion"))), ("Address", Js.Str(p, "polAssrAddr1"))),
            risk,
            Section("Premium", premium.ToArray()),
        };
    }

    static string Enc(string s) => WebUtility.HtmlEncode(s);

    /// A small page; refresh: where it leads after a few seconds (as a payment gateway returns to the shop).
    static IResult Html(string title, string body, int status, string refresh = null) => Results.Content(
        $"<!DOCTYPE html><html><head><title>{Enc(title)}</title>"
        + (refresh == null ? "" : $"<meta http-equiv=\"refresh\" content=\"3;url={refresh}\">")
        + $"</head><body><h1>{Enc(title)}</h1>{body}</body></html>", "text/html", Encoding.UTF8, status);
}

public sealed record SummaryLine(string Caption, string Value);
public sealed record QuoteSection(string SectionName, List<SummaryLine> Summary);
