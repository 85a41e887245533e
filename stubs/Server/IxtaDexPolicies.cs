// Stands in for the back end of 001 (IxtaDex)'s motor policies: the routes its helper classes call for the policy jobs
// (ServiceCallAsync /api/Mobt/{action}, PolicyService, APIService, PolicyRepository, DataService, HttpClientService,
// PolicyConvertFileClient, GlobalVariable.PolicyDocumentAPI, Constants, WebServices and the vehicle and driver view
// models' own calls), and the app's hub /hubs/app. Vehicles, drivers and policies are kept per user: the user a request's
// bearer token belongs to (IxtaDexUserOfToken). The traffic and civil registries, lists and rates are reference data
// (seed.json, IxtaDexPolicies). The payment gateway stand-in never takes a payment: every payment stays unpaid, and only
// a test's own call (IssueIxtaDexPolicy) may put a paid, issued policy into the state.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.SignalR;

namespace Backend;

/// Reference data of 001's policy routes (seed.json "IxtaDexPolicies").
public sealed class IxtaDexSeed
{
    public List<IxtaDexLov> VehicleNationalities { get; set; } = new();
    /// Classes of use by kind ("vehicle").
    public Dictionary<string, List<IxtaDexLov>> ClassesOfUse { get; set; } = new();
    public List<IxtaDexLov> VehicleTypes { get; set; } = new();
    public List<IxtaDexLov> Models { get; set; } = new();
    public List<IxtaDexLov> Colours { get; set; } = new();
    public List<IxtaDexLov> PlateTypes { get; set; } = new();
    /// The traffic registry: which plates are registered to which owner ID.
    public List<IxtaDexPlate> PlateRegistry { get; set; } = new();
    /// The civil registry: a person's name and birth date by ID number.
    public List<IxtaDexPerson> CivilRegistry { get; set; } = new();
    public List<IxtaDexLov> PolicyTypes { get; set; } = new();
    public List<IxtaDexLov> Periods { get; set; } = new();
    public List<IxtaDexLov> DriverNationalities { get; set; } = new();
    public List<IxtaDexLov> MobileCodes { get; set; } = new();
    public IxtaDexRates Rates { get; set; } = new();
    public List<IxtaDexAdvert> Adverts { get; set; } = new();
}

/// One entry of a list: Value (or Code) and its text (Desc, Description or Label).
public sealed class IxtaDexLov
{
    public string Value { get; set; }
    public string Code { get; set; }
    public string Desc { get; set; }
    public string Description { get; set; }
    public string Label { get; set; }
    public string Text { get; set; }
    public string AlphaCode { get; set; }
    public string Make { get; set; }
    public decimal TplRate { get; set; }
    /// A policy type's share of the vehicle value that a high-value vehicle is insured for, and its discount %.
    public decimal Share { get; set; }
    public decimal Discount { get; set; }
}

/// A registered plate: letters and number, plate type, the registration's sequence number and serial, the chassis.
public sealed class IxtaDexPlate
{
    public string OwnerId { get; set; }
    public string Nationality { get; set; }
    public string Letters { get; set; }
    public string Number { get; set; }
    public string PlateType { get; set; }
    public string Sequence { get; set; }
    public string Serial { get; set; }
    public string Chassis { get; set; }
}

public sealed class IxtaDexPerson
{
    public string Id { get; set; }
    public string Name { get; set; }
    public DateTime BirthDate { get; set; }
    public string Nationality { get; set; }
}

/// The premium rates (see IxtaDexPremium).
public sealed class IxtaDexRates
{
    public decimal FcRate { get; set; }
    public decimal FcMinimum { get; set; }
    public int FcMaxAge { get; set; }
    public int FcMaxAgeHighValue { get; set; }
    public decimal HighValue { get; set; }
    public int YoungDriverAge { get; set; }
    public decimal YoungDriverLoading { get; set; }
    public decimal Rsa { get; set; }
    public decimal Rac { get; set; }
    public decimal Vat { get; set; }
}

public sealed class IxtaDexAdvert
{
    public string Image { get; set; }
    public string NoActivePolicyPlaceHolder { get; set; }
    public string AdsPlaceHolder { get; set; }
}

public sealed partial class Seed
{
    public IxtaDexSeed IxtaDexPolicies { get; set; } = new();
}

/// A user's vehicle, in the app's MobtVehicle names (Vehuid is its serial number); Photos are its uploaded photos, the
/// last five being its side images one to five.
public sealed class IxtaDexVehicle
{
    public long? Vehuid { get; set; }
    public string VehMake { get; set; }
    public string VehModel { get; set; }
    public string VehBodyType { get; set; }
    public string VehManfYear { get; set; }
    public string VehPlateType { get; set; }
    public string VehChasisNo { get; set; }
    public string VehPlateNo { get; set; }
    public string VehColor { get; set; }
    public string OwnerId { get; set; }
    public string VehRegNo { get; set; }
    public string VehNationalityId { get; set; }
    public string VehClassOfUseId { get; set; }
    public string NationalityId { get; set; }
    public string ColourId { get; set; }
    public string MaidYearId { get; set; }
    public string ModelId { get; set; }
    public string VehTypeId { get; set; }
    public string ClassOfUseId { get; set; }
    public string PlateRef1 { get; set; }
    public string PlateRef2 { get; set; }
    public string PlateRef3 { get; set; }
    public string PlateRef10 { get; set; }
    public string PlateRef12 { get; set; }
    public string PlateRef20 { get; set; }
    public string PlateRef22 { get; set; }
    [JsonIgnore] public string User { get; set; }
    [JsonIgnore] public List<IxtaDexPhoto> Photos { get; } = new();
}

public sealed record IxtaDexPhoto(string FileName, byte[] Bytes, DateTime Added);

/// A user's driver, in the app's MobtDriver names (UsrdrSrlNo is its serial number).
public sealed class IxtaDexDriver
{
    public double UsrdrSrlNo { get; set; }
    public string UsrdrName { get; set; }
    public string UsrdrIdNo { get; set; }
    public string UsrdrMobile { get; set; }
    public string UsrdrEmail { get; set; }
    public string UsrdrGender { get; set; }
    public string UsrdrNationality { get; set; }
    public string Nationality { get; set; }
    public string UsrdrCountryCode { get; set; }
    public string UsrdrUsrId { get; set; }
    public string UsrdrDfltYn { get; set; }
    public bool IsUsrdrDflt { get; set; }
    public DateTime? UsrdrCrDt { get; set; }
    public DateTime? UsrdrUpDt { get; set; }
    [JsonIgnore] public string User { get; set; }
}

/// A stored motor policy: the app's MobtPolicy as sent, with the server's fields (PolUid, PolQuotNo, premiums, covers,
/// documents...) set by the server. PolicyNo is given when it is issued (a test's call), Paid with it.
public sealed class IxtaDexPolicy
{
    public long PolUid { get; set; }
    public string User { get; set; }
    public JsonObject Body { get; set; }
    public string PolicyNo { get; set; }
    public bool Paid { get; set; }
    public DateTime? Saved { get; set; }
}

/// A payment started for a policy; the gateway stand-in leaves every payment UNPAID.
public sealed class IxtaDexPayment
{
    public string PayUid { get; set; }
    public long PolUid { get; set; }
    public decimal Amount { get; set; }
    public string Status { get; set; }
}

public sealed record IxtaDexPremium(decimal VehicleValue, decimal Annual, decimal Base, decimal Rsa, decimal Rac, decimal Vat, decimal Net);

partial class Server
{
    public List<IxtaDexVehicle> IxtaDexVehicles { get; } = new();
    public List<IxtaDexDriver> IxtaDexDrivers { get; } = new();
    public List<IxtaDexPolicy> IxtaDexPolicyStore { get; } = new();
    public List<IxtaDexPayment> IxtaDexPayments { get; } = new();
    readonly object _ixtaDex = new();
    long _ixtaDexSerial;

    /// The 001 user a bearer token belongs to. Until 001's accounts (IxtaDexAccounts.cs) fill IxtaDexUserOf, the token
    /// itself stands for its user; null without a token.
    public string IxtaDexUserOfToken(string token)
    {
        if (string.IsNullOrWhiteSpace(token)) return null;
        var user = token.Trim();
        IxtaDexUserOf(token.Trim(), ref user);
        return user;
    }

    /// 001's accounts set user to the user the token was issued to (null for a token that is not theirs).
    partial void IxtaDexUserOf(string token, ref string user);

    string IxtaDexUser(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString().Trim();
        return IxtaDexUserOfToken(header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..] : header);
    }

    IxtaDexSeed IxSeed => Seed.IxtaDexPolicies;
    DateTime IxToday => Clock.GetLocalNow().Date;

    /// Issues a stored policy as a paid one (for tests: no route does this): the policy number, the issue date and the
    /// paid amount. from moves its period to one year from that day.
    public IxtaDexPolicy IssueIxtaDexPolicy(long polUid, DateTime? from = null)
    {
        lock (_ixtaDex)
        {
            var p = IxtaDexPolicyStore.Single(x => x.PolUid == polUid);
            if (from != null)
            {
                p.Body["PolPolFmDt"] = from.Value.Date;
                p.Body["PolPolToDt"] = from.Value.Date.AddYears(1).AddDays(-1);
            }
            p.Paid = true;
            p.PolicyNo = $"{IxToday.Year}{polUid:000000}";
            p.Body["PolIssDt"] = IxToday;
            p.Body["PolPaidAmt"] = (double)(Num(p.Body, "PolNetFcPrem") + Num(p.Body, "PolNetPremFcVat"));
            return p;
        }
    }

    void MapIxtaDexPolicies(WebApplication app)
    {
        MapIxtaDexLists(app);
        MapIxtaDexVehicles(app);
        MapIxtaDexDrivers(app);
        MapIxtaDexMobt(app);
        MapIxtaDexPolicyLists(app);
        MapIxtaDexPayments(app);
    }

    // ---- lists ----

    void MapIxtaDexLists(WebApplication app)
    {
        app.MapGet("/api/Lov/VehicleNationality", () => Lov(IxSeed.VehicleNationalities));
        app.MapGet("/api/Lov/ClassOfUse/{kind}", (string kind) =>
            Lov(IxSeed.ClassesOfUse.FirstOrDefault(k => k.Key.Equals(kind, StringComparison.OrdinalIgnoreCase)).Value ?? new()));
        app.MapGet("/api/Lov/VehicleType", () => Lov(IxSeed.VehicleTypes));
        app.MapGet("/api/Lov/VehicleModel", () => Lov(IxSeed.Models));
        app.MapGet("/api/Lov/Colour", () => Lov(IxSeed.Colours));
        // years of manufacture: this year and the 24 before it
        app.MapGet("/api/Lov/MakeYear", () =>
            Lov(Enumerable.Range(0, 25).Select(i => (IxToday.Year - i).ToString(CultureInfo.InvariantCulture))
                .Select(y => new IxtaDexLov { Value = y, Desc = y }).ToList()));
        app.MapGet("/api/Lov/Nationality", () => Lov(IxSeed.DriverNationalities));
        app.MapGet("/api/Lov/MobileCodes", () => Lov(IxSeed.MobileCodes));
        // DataService: the envelope (Status 1) the policy summary reads
        app.MapGet("/api/Lov/PolicyTypes/{**user}", () => Results.Json(new { Status = 1, IsError = false, Data = LovItems(IxSeed.PolicyTypes), Result = LovItems(IxSeed.PolicyTypes) }, Json));
        app.MapGet("/api/Lov/PeriodTypes/{**user}", () => Results.Json(new { Status = 1, IsError = false, Data = LovItems(IxSeed.Periods), Result = LovItems(IxSeed.Periods) }, Json));
    }

    static IResult Lov(List<IxtaDexLov> items) => Results.Json(LovItems(items), Json);

    /// One list entry under every name the app's list items read it by (Code, Value, ItemValue...; Desc, Text, Name...).
    static List<JsonObject> LovItems(IEnumerable<IxtaDexLov> items) => items.Select(i =>
    {
        var value = i.Value ?? i.Code;
        var text = i.Desc ?? i.Description ?? i.Label ?? i.Text ?? value;
        return new JsonObject
        {
            ["Code"] = i.Code ?? value, ["Value"] = value, ["ItemKey"] = value, ["ItemValue"] = value,
            ["Text"] = i.Text ?? text, ["Desc"] = text, ["ItemText"] = text, ["Name"] = text, ["Description"] = text,
            ["Label"] = i.Label ?? text, ["AlphaCode"] = i.AlphaCode,
        };
    }).ToList();

    string LovText(List<IxtaDexLov> items, string value) =>
        items.FirstOrDefault(i => (i.Value ?? i.Code) == value) is { } i ? i.Desc ?? i.Description ?? i.Label : null;

    // ---- vehicles (VehicleViewModel, Constants) ----

    void MapIxtaDexVehicles(WebApplication app)
    {
        // Plate lookup: the plates the traffic registry holds for the vehicle's owner ID (and nationality, and sequence
        // number when typed), one list per plate part: 1 letters, 2 number, 3 plate type, 10 sequence number, 20 serial.
        app.MapPost("/m1/vehicle/platereference", (HttpRequest request, IxtaDexVehicle v) =>
        {
            if (IxtaDexUser(request) == null) return Results.Unauthorized();
            var plates = RegisteredPlates(v);
            if (plates.Count == 0)
                return Results.Json(new { IsSuccessful = false, Error = new { Message = $"No plate is registered to owner ID {v.OwnerId}." } }, Json);
            List<JsonObject> Part(Func<IxtaDexPlate, string> value, Func<IxtaDexPlate, string> text = null) =>
                LovItems(plates.Select(p => new IxtaDexLov { Value = value(p), Desc = (text ?? value)(p) }).DistinctBy(l => l.Value));
            return Results.Json(new
            {
                IsSuccessful = true,
                Result = new
                {
                    PlateRef1 = Part(p => p.Letters), PlateRef2 = Part(p => p.Number),
                    PlateRef3 = Part(p => p.PlateType, p => LovText(IxSeed.PlateTypes, p.PlateType)),
                    PlateRef10 = Part(p => p.Sequence), PlateRef12 = new List<JsonObject>(), PlateRef20 = Part(p => p.Serial),
                    PlateRef22 = new List<JsonObject>(),
                },
            }, Json);
        });

        // Add or update (Vehuid > 0, one of the user's): every list choice is required, and the plate parts (1, 2, 10, 20)
        // must be one plate the registry holds for the owner ID; a user keeps a plate once. Result (serial, message).
        app.MapPost("/m1/vehicle/addupdate", (HttpRequest request, IxtaDexVehicle v) =>
        {
            var user = IxtaDexUser(request);
            if (user == null) return Results.Unauthorized();
            object Refused(string message) => new { IsSuccessful = true, Result = new { Item1 = 0L, Item2 = message } };
            var missing = new[] { v.NationalityId, v.ClassOfUseId, v.VehTypeId, v.MaidYearId, v.ModelId, v.ColourId, v.PlateRef1, v.PlateRef2, v.PlateRef10, v.PlateRef20 }
                .Any(x => string.IsNullOrWhiteSpace(x) || x == "-1");
            if (missing || string.IsNullOrWhiteSpace(v.OwnerId))
                return Results.Json(new { IsSuccessful = false, Error = new { Message = "Please fill in every vehicle detail." } }, Json);
            var plate = RegisteredPlates(v).FirstOrDefault(p => p.Letters == v.PlateRef1 && p.Number == v.PlateRef2 && p.Sequence == v.PlateRef10 && p.Serial == v.PlateRef20);
            if (plate == null)
                return Results.Json(Refused($"Plate {v.PlateRef1} {v.PlateRef2} is not registered to owner ID {v.OwnerId}."), Json);
            lock (_ixtaDex)
            {
                var mine = IxtaDexVehicles.Where(x => x.User == user).ToList();
                var stored = v.Vehuid > 0 ? mine.FirstOrDefault(x => x.Vehuid == v.Vehuid) : null;
                if (v.Vehuid > 0 && stored == null) return Results.Json(Refused("This vehicle is not one of yours."), Json);
                if (mine.Any(x => x != stored && x.PlateRef1 == plate.Letters && x.PlateRef2 == plate.Number))
                    return Results.Json(Refused($"Plate {plate.Letters} {plate.Number} is already one of your vehicles."), Json);
                stored ??= new IxtaDexVehicle { Vehuid = ++_ixtaDexSerial, User = user };
                if (!IxtaDexVehicles.Contains(stored)) IxtaDexVehicles.Add(stored);
                Fill(stored, v, plate);
                return Results.Json(new { IsSuccessful = true, Result = new { Item1 = stored.Vehuid.Value, Item2 = "" } }, Json);
            }
        });

        app.MapGet("/api/Vehicle/List", (HttpRequest request) =>
        {
            var user = IxtaDexUser(request);
            if (user == null) return Results.Unauthorized();
            lock (_ixtaDex)
                return Results.Json(IxtaDexVehicles.Where(x => x.User == user)
                    .Select(x => new { Code = x.Vehuid.ToString(), Value = x.Vehuid.ToString(), Text = VehicleText(x) }).ToList(), Json);
        });

        app.MapGet("/api/Vehicle/{srl:long}", (HttpRequest request, long srl) =>
            VehicleOf(IxtaDexUser(request), srl) is { } v ? Results.Json(v, Json) : Results.NotFound());

        app.MapDelete("/api/Vehicle/{srl:long}", (HttpRequest request, long srl) =>
        {
            var v = VehicleOf(IxtaDexUser(request), srl);
            if (v == null) return Results.NotFound();
            lock (_ixtaDex) IxtaDexVehicles.Remove(v);
            return Results.Ok();
        });

        // a photo of the vehicle (multipart "file"): the newest five are its side images one to five
        app.MapPost("/api/Vehicle/{srl:long}/File", async (HttpRequest request, long srl) =>
        {
            var v = VehicleOf(IxtaDexUser(request), srl);
            if (v == null) return Results.NotFound();
            if (!request.HasFormContentType || (await request.ReadFormAsync()).Files.GetFile("file") is not { Length: > 0 } file)
                return Results.BadRequest();
            using var bytes = new MemoryStream();
            await file.CopyToAsync(bytes);
            lock (_ixtaDex)
            {
                v.Photos.Add(new IxtaDexPhoto(file.FileName, bytes.ToArray(), IxToday));
                if (v.Photos.Count > 5) v.Photos.RemoveAt(0);
            }
            return Results.Ok();
        });
    }

    List<IxtaDexPlate> RegisteredPlates(IxtaDexVehicle v) => IxSeed.PlateRegistry
        .Where(p => p.OwnerId == v.OwnerId?.Trim())
        .Where(p => string.IsNullOrWhiteSpace(v.NationalityId) || v.NationalityId == "-1" || p.Nationality == v.NationalityId)
        .Where(p => string.IsNullOrWhiteSpace(v.VehRegNo) || p.Sequence == v.VehRegNo.Trim())
        .ToList();

    void Fill(IxtaDexVehicle stored, IxtaDexVehicle v, IxtaDexPlate plate)
    {
        stored.OwnerId = v.OwnerId.Trim();
        stored.VehRegNo = plate.Sequence;
        stored.NationalityId = stored.VehNationalityId = v.NationalityId;
        stored.ClassOfUseId = stored.VehClassOfUseId = v.ClassOfUseId;
        stored.VehTypeId = stored.VehBodyType = v.VehTypeId;
        stored.MaidYearId = stored.VehManfYear = v.MaidYearId;
        stored.ModelId = v.ModelId;
        stored.ColourId = v.ColourId;
        stored.VehModel = LovText(IxSeed.Models, v.ModelId);
        stored.VehMake = IxSeed.Models.FirstOrDefault(m => m.Value == v.ModelId)?.Make;
        stored.VehColor = LovText(IxSeed.Colours, v.ColourId);
        stored.PlateRef1 = plate.Letters;
        stored.PlateRef2 = plate.Number;
        stored.PlateRef3 = stored.VehPlateType = plate.PlateType;
        stored.PlateRef10 = plate.Sequence;
        stored.PlateRef20 = plate.Serial;
        stored.PlateRef12 = v.PlateRef12;
        stored.PlateRef22 = v.PlateRef22;
        stored.VehPlateNo = $"{plate.Letters} {plate.Number}";
        stored.VehChasisNo = plate.Chassis;
    }

    IxtaDexVehicle VehicleOf(string user, long srl)
    {
        lock (_ixtaDex) return user == null ? null : IxtaDexVehicles.FirstOrDefault(x => x.User == user && x.Vehuid == srl);
    }

    static string VehicleText(IxtaDexVehicle v) => $"{v.VehPlateNo} {v.VehModel} {v.VehManfYear}".Trim();

    // ---- drivers (DriverViewModel, WebServices) ----

    void MapIxtaDexDrivers(WebApplication app)
    {
        // A driver needs a name, a mobile number and an ID number the civil registry holds (it gives the birth date).
        app.MapPost("/api/Driver/Add", (HttpRequest request, IxtaDexDriver d) =>
        {
            var user = IxtaDexUser(request);
            if (user == null) return Results.Unauthorized();
            if (DriverProblem(d) is { } problem) return Results.BadRequest(problem);
            lock (_ixtaDex)
            {
                if (IxtaDexDrivers.Any(x => x.User == user && x.UsrdrIdNo == d.UsrdrIdNo.Trim()))
                    return Results.BadRequest($"The driver with ID {d.UsrdrIdNo} is already one of your drivers.");
                d.User = user;
                d.UsrdrSrlNo = ++_ixtaDexSerial;
                d.UsrdrIdNo = d.UsrdrIdNo.Trim();
                d.UsrdrCrDt = IxToday;
                IxtaDexDrivers.Add(d);
                return Results.Json(d.UsrdrSrlNo, Json);
            }
        });

        app.MapPost("/api/Driver/Update", (HttpRequest request, IxtaDexDriver d) =>
        {
            var stored = DriverOf(IxtaDexUser(request), (long)d.UsrdrSrlNo);
            if (stored == null) return Results.NotFound();
            if (DriverProblem(d) is { } problem) return Results.BadRequest(problem);
            lock (_ixtaDex)
            {
                d.User = stored.User;
                d.UsrdrIdNo = d.UsrdrIdNo.Trim();
                d.UsrdrCrDt = stored.UsrdrCrDt;
                d.UsrdrUpDt = IxToday;
                IxtaDexDrivers[IxtaDexDrivers.IndexOf(stored)] = d;
            }
            return Results.Json(d.UsrdrSrlNo, Json);
        });

        app.MapGet("/api/Driver/Delete", (HttpRequest request, long srlNo) =>
        {
            var stored = DriverOf(IxtaDexUser(request), srlNo);
            if (stored == null) return Results.NotFound();
            lock (_ixtaDex) IxtaDexDrivers.Remove(stored);
            return Results.Ok();
        });

        app.MapGet("/api/Driver/List", (HttpRequest request) =>
        {
            var user = IxtaDexUser(request);
            if (user == null) return Results.Unauthorized();
            lock (_ixtaDex)
                return Results.Json(IxtaDexDrivers.Where(x => x.User == user)
                    .Select(x => new { Code = SrlText(x.UsrdrSrlNo), Value = SrlText(x.UsrdrSrlNo), Text = x.UsrdrName }).ToList(), Json);
        });

        app.MapGet("/api/Driver/{srl:long}", (HttpRequest request, long srl) =>
            DriverOf(IxtaDexUser(request), srl) is { } d ? Results.Json(d, Json) : Results.NotFound());
    }

    string DriverProblem(IxtaDexDriver d)
    {
        if (string.IsNullOrWhiteSpace(d.UsrdrName)) return "The driver's name is required.";
        if (string.IsNullOrWhiteSpace(d.UsrdrMobile)) return "The driver's mobile number is required.";
        if (Person(d.UsrdrIdNo) == null) return $"ID number {d.UsrdrIdNo} is not in the civil registry.";
        return null;
    }

    IxtaDexPerson Person(string id) => IxSeed.CivilRegistry.FirstOrDefault(p => p.Id == id?.Trim());

    IxtaDexDriver DriverOf(string user, long srl)
    {
        lock (_ixtaDex) return user == null ? null : IxtaDexDrivers.FirstOrDefault(x => x.User == user && (long)x.UsrdrSrlNo == srl);
    }

    static string SrlText(double srl) => ((long)srl).ToString(CultureInfo.InvariantCulture);

    // ---- the motor policy actions (ServiceCallAsync: GET and POST /api/Mobt/{action}) ----

    void MapIxtaDexMobt(WebApplication app)
    {
        // the user's vehicles and drivers as the policy page lists them (Code = serial number)
        app.MapGet("/api/Mobt/GetVehListByUser", (HttpRequest request) => Mine(request, user =>
            IxtaDexVehicles.Where(x => x.User == user).Select(x => new JsonObject
            {
                ["Code"] = x.Vehuid.ToString(), ["Name"] = VehicleText(x), ["Description"] = VehicleText(x), ["OwnVehValue"] = 0,
            }).ToList()));
        app.MapGet("/api/Mobt/GetDriverListByUser", (HttpRequest request) => Mine(request, user =>
            IxtaDexDrivers.Where(x => x.User == user).Select(x => new JsonObject
            {
                ["Code"] = SrlText(x.UsrdrSrlNo), ["Name"] = x.UsrdrName, ["Description"] = $"{x.UsrdrName} ({x.UsrdrIdNo})",
                ["BirthDate"] = Person(x.UsrdrIdNo)?.BirthDate,
            }).ToList()));

        // a vehicle's chassis number and side images (its newest five photos); empty for a vehicle that is not the user's
        app.MapGet("/api/Mobt/GetVehicalDetail", (HttpRequest request, long id) =>
        {
            var v = VehicleOf(IxtaDexUser(request), id);
            if (v == null) return Results.Json(new { }, Json);
            var sides = new[] { "SIDEIMAGEONE", "SIDEIMAGETWO", "SIDEIMAGETHREE", "SIDEIMAGEFOUR", "SIDEIMAGEFIVE" };
            lock (_ixtaDex)
                return Results.Json(new
                {
                    OwnVehCd = v.Vehuid.ToString(), VehChassisNo = v.VehChasisNo, VehEngNo = (string)null,
                    ListMobtVehImage = v.Photos.Select((p, i) => new { VImgType = sides[i], Image = Convert.ToBase64String(p.Bytes), FileUrl = (string)null }).ToList(),
                }, Json);
        });

        // a driver's ID number and birth date (civil registry) and the two sides of the ID card it issued
        app.MapGet("/api/Mobt/GetDriverDetail", (HttpRequest request, long id) =>
        {
            var d = DriverOf(IxtaDexUser(request), id);
            var person = Person(d?.UsrdrIdNo);
            if (person == null) return Results.Json(new { }, Json);
            return Results.Json(new
            {
                ClientNo = person.Id, BirthDate = person.BirthDate,
                FrontIdImage = IdCard(person, "front"), BackIdImage = IdCard(person, "back"),
            }, Json);
        });

        app.MapGet("/api/Mobt/GetEffPolicyTypeList", () => Mobt(LovItems(IxSeed.PolicyTypes)));

        // Scope of cover: E = the user's unpaid policies of the type, T = the issued ones still running.
        app.MapGet("/api/Mobt/GetPolScopeCover", (HttpRequest request, string polType) => Mine(request, user =>
        {
            var of = IxtaDexPolicyStore.Where(p => p.User == user && Str(p.Body, "PolTypCrcdPtype") == polType).ToList();
            return new[] { new { ECount = of.Count(p => !p.Paid), TCount = of.Count(p => p.Paid && Date(p.Body, "PolPolToDt") >= IxToday) } };
        }));
        // the oldest year of manufacture the type covers: FcMaxAge years for FC (TPL: any); an older year is refused
        app.MapGet("/api/Mobt/GetPolScopeCovDt", (string polType, string year) =>
        {
            var oldest = new DateTime(IxToday.Year - IxSeed.Rates.FcMaxAge, 1, 1);
            if (polType == "FC" && (!int.TryParse(year, out var y) || y < oldest.Year))
                return Mobt<DateTime?>(null, $"Full comprehensive cover is for vehicles up to {IxSeed.Rates.FcMaxAge} years old.");
            return Mobt<DateTime?>(oldest);
        });
        // the dates of manufacture the type covers on the day dt (dd-MMM-yyyy, else today): FC from 1 January FcMaxAge years
        // back, TPL any (no MinValue); 404 for another type, or for FC a year it does not cover
        app.MapGet("/api/Mobt/GetPolScopeCovDateDis", (string polType, string year, string dt) =>
        {
            var day = DateTime.TryParseExact(dt, "dd-MMM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : IxToday;
            var oldest = new DateTime(day.Year - IxSeed.Rates.FcMaxAge, 1, 1);
            if (IxSeed.PolicyTypes.All(t => t.Code != polType) || polType == "FC" && (!int.TryParse(year, out var y) || y < oldest.Year))
                return Results.NotFound();
            return Results.Json(new { MinValue = polType == "FC" ? oldest : (DateTime?)null, MaxValue = day }, Json);
        });
        // the sum insured's share of the vehicle value and the discount % ("share_discount") of a type the insurer writes,
        // from the seed's policy types; 404 for another type
        app.MapGet("/api/Mobt/GetPolScopeRateDisc", (string typecrcdptype) =>
            IxSeed.PolicyTypes.FirstOrDefault(t => t.Code == typecrcdptype) is { } t
                ? Results.Json(string.Create(CultureInfo.InvariantCulture, $"{t.Share}_{t.Discount}"), Json) : Results.NotFound());
        // the add-ons' prices ("price_discount%")
        app.MapGet("/api/Mobt/GetRsaOptDisc", () => Mobt(Money(IxSeed.Rates.Rsa) + "_0"));
        app.MapGet("/api/Mobt/GetTmaMobAsstOptDisc", () => Mobt(Money(IxSeed.Rates.Rac) + "_0"));
        app.MapGet("/api/Mobt/GetVehiclePlateTypeDesc", (string pVehPlateType) =>
            Mobt(IxSeed.PlateTypes.FirstOrDefault(t => t.Desc.Equals(pVehPlateType, StringComparison.OrdinalIgnoreCase))?.Desc ?? pVehPlateType));
        app.MapGet("/api/Mobt/GetCodeName", (string paracode, string partype) =>
            Results.Json(paracode == "POLTYPECRD" ? LovText(IxSeed.PolicyTypes, partype) : null, Json));
        // the registered user whose account code (ParentCode, the app's user name) is schemaName: the birth date the
        // policy takes; 404 for an unknown one
        app.MapGet("/api/Mobt/GetMobcUserInfoWithImages", (string schemaName) =>
            IxtaUsers.Values.FirstOrDefault(u => u.ParentCode == schemaName) is { } u
                ? Results.Json(new { MobcUserInfo = new { BirthDate = DateTime.TryParse(u.DateOfBirth, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dob) ? dob : (DateTime?)null } }, Json)
                : Results.NotFound());

        app.MapGet("/api/Mobt/GetMobtPolicy", (HttpRequest request, long id) =>
            PolicyOf(IxtaDexUser(request), id) is { } p ? Mobt(p.Body) : Mobt<JsonObject>(null, "No such policy."));
        app.MapGet("/api/Mobt/GetPolCov", (HttpRequest request, long polUid) =>
            PolicyOf(IxtaDexUser(request), polUid) is { } p ? Mobt(p.Body["PolCov"]?.DeepClone()) : Mobt(new JsonArray()));

        app.MapPost("/api/Mobt/SetMobtPolicy", (HttpRequest request, JsonObject body) => Mine(request, user => SavePolicy(user, body)));

        // the policy's document images, each replacing the one of its type
        app.MapPost("/api/Mobt/SaveMobtPolImage", (HttpRequest request, List<JsonObject> images) =>
        {
            var user = IxtaDexUser(request);
            var count = 0;
            foreach (var image in images ?? new())
            {
                var p = PolicyOf(user, (long)Num(image, "PolUid"));
                if (p == null || p.Paid || string.IsNullOrWhiteSpace(Str(image, "Image") ?? Str(image, "UrlImage"))) continue;
                lock (_ixtaDex)
                {
                    var list = p.Body["MobtPolImage"] as JsonArray ?? new JsonArray();
                    foreach (var old in list.Where(i => Str((JsonObject)i, "ImageType") == Str(image, "ImageType")).ToList()) list.Remove(old);
                    var copy = (JsonObject)image.DeepClone();
                    copy["CrtDt"] = IxToday;
                    list.Add(copy);
                    p.Body["MobtPolImage"] = list;
                }
                count++;
            }
            return count > 0 ? Mobt((long)count) : Mobt(0L, "No document was saved.");
        });

        // removing vehicles or drivers from the user's lists; RECORD_CNT = how many went
        app.MapPost("/api/Mobt/DeleteVehicle", (HttpRequest request, JsonObject model) => Mine(request, user =>
        {
            var codes = (model["VehCode"] as JsonArray ?? new()).Select(c => c?.ToString()).ToList();
            var gone = IxtaDexVehicles.RemoveAll(x => x.User == user && codes.Contains(x.Vehuid.ToString()));
            return new { PolUid = Num(model, "PolUid"), RECORD_CNT = gone };
        }));
        app.MapPost("/api/Mobt/DeleteDriver", (HttpRequest request, JsonObject model) => Mine(request, user =>
        {
            var ids = (model["CoreCustId"] as JsonArray ?? new()).Select(c => c?.ToString()).ToList();
            var gone = IxtaDexDrivers.RemoveAll(x => x.User == user && ids.Contains(SrlText(x.UsrdrSrlNo)));
            return new { PolUid = Num(model, "PolUid"), RECORD_CNT = gone };
        }));
    }

    /// The Mobt envelope: IsError, Result, Description (the error's text).
    static IResult Mobt<T>(T result, string error = null) =>
        Results.Json(new { IsError = error != null, Result = result, Description = error, ResponseResult = error == null ? "OK" : null }, Json);

    /// Runs the action for the token's user under the store's lock and answers it in the Mobt envelope (401 without user).
    IResult Mine<T>(HttpRequest request, Func<string, T> action)
    {
        var user = IxtaDexUser(request);
        if (user == null) return Results.Unauthorized();
        lock (_ixtaDex)
        {
            var result = action(user);
            return result is IResult answer ? answer : Mobt(result);
        }
    }

    /// SetMobtPolicy: checks the request, prices it (IxtaDexPrice) and stores it (a new one, or the user's unpaid policy
    /// PolUid names); Result = its PolUid.
    IResult SavePolicy(string user, JsonObject body)
    {
        var problem = (string)null;
        var v = long.TryParse(Str(body, "PolOwnVehCd"), out var vehSrl) ? IxtaDexVehicles.FirstOrDefault(x => x.User == user && x.Vehuid == vehSrl) : null;
        var d = long.TryParse(Str(body, "PolDrvId"), out var drvSrl) ? IxtaDexDrivers.FirstOrDefault(x => x.User == user && (long)x.UsrdrSrlNo == drvSrl) : null;
        var type = Str(body, "PolTypCrcdPtype") ?? Str(body, "PolTypCrcd");
        DateTime? from = Date(body, "PolPolFmDt")?.Date, to = Date(body, "PolPolToDt")?.Date;
        var existing = Num(body, "PolUid") is > 0 and var uid ? IxtaDexPolicyStore.FirstOrDefault(p => p.User == user && p.PolUid == (long)uid) : null;
        if (v == null) problem = "Please choose one of your vehicles.";
        else if (d == null || Person(d.UsrdrIdNo) == null) problem = "Please choose one of your drivers.";
        else if (IxSeed.PolicyTypes.All(t => t.Code != type)) problem = "Please choose the type of insurance.";
        else if (from == null || to == null) problem = "Please choose the start and end dates.";
        else if (from < IxToday) problem = "The policy cannot start in the past.";
        else if (to < from) problem = "The end date is before the start date.";
        else if (to > from.Value.AddYears(1)) problem = "A policy runs for at most one year.";
        else if (Num(body, "PolUid") > 0 && (existing == null || existing.Paid)) problem = "This policy cannot be changed.";
        var premium = problem == null ? IxtaDexPrice(body, v, Person(d.UsrdrIdNo), type, from.Value, to.Value, out problem) : null;
        if (problem != null) return Mobt<string>(null, problem);

        var p = existing ?? new IxtaDexPolicy { PolUid = ++_ixtaDexSerial, User = user };
        var person = Person(d.UsrdrIdNo);
        body["PolUid"] = p.PolUid;
        body["PolQuotNo"] = $"Q-{IxToday.Year}-{p.PolUid:000000}";
        body["PolStep"] = "Q";
        body["PolProdCode"] = "2";
        body["PolTypCrcd"] = type;
        body["PolTypCrcdPtype"] = type;
        body["PolTypCrcdPdscp"] = LovText(IxSeed.PolicyTypes, type);
        body["PolPeriodPdscp"] = LovText(IxSeed.Periods, Str(body, "PolPeriod")) ?? Str(body, "PolPeriodPdscp");
        body["PolPolFmDt"] = from;
        body["PolPolToDt"] = to;
        body["PolTypCrcdSi"] = (double)premium.VehicleValue;
        body["PolVehValue"] = (double)premium.VehicleValue;
        body["PolNetFcPrem"] = (double)(premium.Base + premium.Rsa + premium.Rac);
        body["PolNetLcPrem"] = (double)(premium.Base + premium.Rsa + premium.Rac);
        body["PolNetPremFcVat"] = (double)premium.Vat;
        body["PolNetPremLcVat"] = (double)premium.Vat;
        body["Polsurplus"] = 0;
        body["PolPaidAmt"] = null;
        body["PolIssDt"] = null;
        body["PolCovCntry"] = Str(body, "PolCovCntry") ?? "SA";
        body["PolOwnVehCd"] = v.Vehuid.ToString();
        body["PolOwnVehCdDscp"] = VehicleText(v);
        body["PolVehPlateSerial"] = v.VehPlateNo;
        body["PolVehPlateTypeDscp"] = LovText(IxSeed.PlateTypes, v.VehPlateType);
        body["PolVehNationDscp"] = LovText(IxSeed.VehicleNationalities, v.NationalityId);
        body["PolVehModY"] = int.TryParse(v.MaidYearId, out var year) ? year : null;
        body["PolDrvId"] = SrlText(d.UsrdrSrlNo);
        body["PolDrvIdDscp"] = d.UsrdrName;
        body["PolAssrName"] = d.UsrdrName;
        body["PolAssrCivilId"] = d.UsrdrIdNo;
        body["PolAssrMobile"] = d.UsrdrMobile;
        body["PolAssrEmail"] = d.UsrdrEmail;
        body["PolAssrNation"] = LovText(IxSeed.DriverNationalities, person.Nationality) ?? person.Nationality;
        body["PolAssrDob"] = person.BirthDate;
        var covers = new JsonArray { new JsonObject { ["CovCode"] = type, ["CovSi"] = (double)premium.VehicleValue } };
        if (premium.Rsa > 0) covers.Add(new JsonObject { ["CovCode"] = "RSA", ["CovSi"] = (double)premium.Rsa });
        if (premium.Rac > 0) covers.Add(new JsonObject { ["CovCode"] = "RAC", ["CovSi"] = (double)premium.Rac });
        body["PolCov"] = covers;
        body["MobtPolImage"] = PolicyDocuments(p.PolUid, v, person);
        p.Body = body;
        p.Saved = IxToday;
        if (existing == null) IxtaDexPolicyStore.Add(p);
        return Mobt(p.PolUid.ToString(CultureInfo.InvariantCulture));
    }

    /// The premium, from the request and the stored vehicle and driver:
    /// - vehicle value V = the request's PolVehValue;
    /// - annual premium: TPL = the vehicle type's TplRate; FC = FcRate x V, at least FcMinimum; FC needs V above 0 and a
    ///   vehicle at most FcMaxAge years old (FcMaxAgeHighValue when V is HighValue or more);
    /// - base = annual x days / 365, days = end date - start date (a year's 365 days give the annual premium);
    /// - a driver younger than YoungDriverAge on the start date adds YoungDriverLoading x base;
    /// - add-ons, not prorated: roadside assistance (PolRsaPrdYn) Rsa, rent-a-car (PolRactmaYn) Rac;
    /// - VAT = Vat x (base + add-ons); net = base + add-ons + VAT. Amounts are rounded to 2 decimals.
    IxtaDexPremium IxtaDexPrice(JsonObject body, IxtaDexVehicle v, IxtaDexPerson driver, string type, DateTime from, DateTime to, out string problem)
    {
        problem = null;
        var rates = IxSeed.Rates;
        var value = (decimal)Num(body, "PolVehValue");
        var age = from.Year - (int.TryParse(v.MaidYearId, out var made) ? made : from.Year);
        decimal annual;
        if (type == "FC")
        {
            var maxAge = value >= rates.HighValue ? rates.FcMaxAgeHighValue : rates.FcMaxAge;
            if (value <= 0) { problem = "Full comprehensive cover needs the vehicle's value."; return null; }
            if (age > maxAge) { problem = $"Full comprehensive cover is for vehicles up to {maxAge} years old."; return null; }
            annual = Math.Max(rates.FcMinimum, value * rates.FcRate);
        }
        else annual = IxSeed.VehicleTypes.FirstOrDefault(t => t.Value == v.VehTypeId)?.TplRate ?? 0;
        var days = (to - from).Days;
        var baseAmount = annual * days / 365m;
        var driverAge = from.Year - driver.BirthDate.Year - (from < driver.BirthDate.AddYears(from.Year - driver.BirthDate.Year) ? 1 : 0);
        if (driverAge < rates.YoungDriverAge) baseAmount += baseAmount * rates.YoungDriverLoading;
        baseAmount = Math.Round(baseAmount, 2);
        var rsa = Bool(body, "PolRsaPrdYn") ? rates.Rsa : 0;
        var rac = Bool(body, "PolRactmaYn") ? rates.Rac : 0;
        var vat = Math.Round((baseAmount + rsa + rac) * rates.Vat, 2);
        return new IxtaDexPremium(value, annual, baseAmount, rsa, rac, vat, baseAmount + rsa + rac + vat);
    }

    /// The policy's documents: both sides of the driver's ID card and the vehicle's side images.
    JsonArray PolicyDocuments(long polUid, IxtaDexVehicle v, IxtaDexPerson driver)
    {
        var docs = new JsonArray
        {
            Doc("DRVFRONTID", "id-front.svg", IdCard(driver, "front")),
            Doc("DRVBACKID", "id-back.svg", IdCard(driver, "back")),
        };
        var types = new[] { "CARIMAGEONE", "CARIMAGETWO", "CARIMAGETHREE", "CARIMAGEFOUR", "CARIMAGEFIVE" };
        foreach (var (photo, i) in v.Photos.Select((p, i) => (p, i)))
            docs.Add(Doc(types[i], photo.FileName, Convert.ToBase64String(photo.Bytes)));
        return docs;
        JsonObject Doc(string type, string name, string image) =>
            new() { ["PolUid"] = polUid, ["ImageType"] = type, ["FileName"] = name, ["Image"] = image, ["CrtDt"] = IxToday };
    }

    /// A side of the ID card the civil registry issued, drawn from its record (SVG, base64).
    static string IdCard(IxtaDexPerson person, string side) => Convert.ToBase64String(Encoding.UTF8.GetBytes(
        $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"320\" height=\"200\"><rect width=\"320\" height=\"200\" fill=\"#e8efe8\"/>" +
        $"<text x=\"16\" y=\"40\">ID card ({side})</text><text x=\"16\" y=\"90\">{System.Net.WebUtility.HtmlEncode(person.Name)}</text>" +
        $"<text x=\"16\" y=\"130\">{person.Id}</text><text x=\"16\" y=\"170\">{person.BirthDate:dd/MM/yyyy}</text></svg>"));

    IxtaDexPolicy PolicyOf(string user, long polUid)
    {
        lock (_ixtaDex) return user == null ? null : IxtaDexPolicyStore.FirstOrDefault(p => p.User == user && p.PolUid == polUid);
    }

    // ---- policy lists, search, dashboard ----

    void MapIxtaDexPolicyLists(WebApplication app)
    {
        // PolicyService: the token's user's policies (the id the app sends is not taken as who asks)
        app.MapGet("/api/Policy/Fetch/{**id}", (HttpRequest request) => Mine(request, user =>
            Results.Json(new { Successful = true, Data = IxtaDexPolicyStore.Where(p => p.User == user).Select(ListItem).ToList() }, Json)));

        // APIService: the organisation's (the logged-in customer's) running issued policies, and the adverts
        app.MapGet("/api/Policy/ByOrganization/{**org}", (HttpRequest request) => Mine(request, user =>
            Results.Json(IxtaDexPolicyStore.Where(p => p.User == user && Status(p) == "ACTIVE").Select(ListItem).ToList(), Json)));
        app.MapGet("/api/Advertisement/ByOrganization/{**org}", () => Results.Json(IxSeed.Adverts, Json));

        // PolicyRepository: the user's policies whose vehicle matches every field the search sets
        app.MapPost("/api/Policy/Search", (HttpRequest request, IxtaDexSearch s) => Mine(request, user =>
        {
            var found = IxtaDexPolicyStore.Where(p => p.User == user)
                .Select(p => (p, v: IxtaDexVehicles.FirstOrDefault(x => x.User == user && x.Vehuid.ToString() == Str(p.Body, "PolOwnVehCd"))))
                .Where(x => x.v != null && Matches(s, x.v))
                .Select(x =>
                {
                    var o = (JsonObject)x.p.Body.DeepClone();
                    o.Remove("MobtPolImage");
                    o["PolQuotNo"] = x.p.PolicyNo ?? Str(x.p.Body, "PolQuotNo");
                    o["PolFmDt"] = x.p.Body["PolPolFmDt"]?.DeepClone();
                    o["PolToDt"] = x.p.Body["PolPolToDt"]?.DeepClone();
                    return o;
                }).ToList();
            return Results.Json(found, Json);
        }));
    }

    /// What a plate search may set (the app's MobtVehicle).
    public sealed class IxtaDexSearch
    {
        public string OwnerId { get; set; }
        public string VehRegNo { get; set; }
        public string VehNationalityId { get; set; }
        public string VehClassOfUseId { get; set; }
        public string VehPolicyClassId { get; set; }
        public string VehPlate1 { get; set; }
        public string VehPlate2 { get; set; }
        public string VehPlate3 { get; set; }
        public string VehPlate10 { get; set; }
        public string VehPlate21 { get; set; }
    }

    /// Each field the search sets must equal the vehicle's: owner ID, registration (sequence) number, nationality, class
    /// of use, plate letters (spaces ignored, any case), number, type, sequence number and serial.
    static bool Matches(IxtaDexSearch s, IxtaDexVehicle v)
    {
        static bool Eq(string wanted, string have) => string.IsNullOrWhiteSpace(wanted)
            || string.Equals(wanted.Replace(" ", ""), have?.Replace(" ", ""), StringComparison.OrdinalIgnoreCase);
        return Eq(s.OwnerId, v.OwnerId) && Eq(s.VehRegNo, v.VehRegNo) && Eq(s.VehNationalityId, v.NationalityId)
            && Eq(s.VehClassOfUseId, v.ClassOfUseId) && Eq(s.VehPolicyClassId, v.ClassOfUseId) && Eq(s.VehPlate1, v.PlateRef1)
            && Eq(s.VehPlate2, v.PlateRef2) && Eq(s.VehPlate3, v.PlateRef3) && Eq(s.VehPlate10, v.PlateRef10) && Eq(s.VehPlate21, v.PlateRef20);
    }

    /// ACTIVE (issued, not yet ended), EXPIRED (issued, ended) or "" (unpaid).
    string Status(IxtaDexPolicy p) => !p.Paid ? "" : Date(p.Body, "PolPolToDt") < IxToday ? "EXPIRED" : "ACTIVE";

    object ListItem(IxtaDexPolicy p) => new
    {
        StartDate = Date(p.Body, "PolPolFmDt") ?? default,
        EndDate = Date(p.Body, "PolPolToDt") ?? default,
        PolicyNo = p.PolicyNo ?? "",
        Plan = Str(p.Body, "PolTypCrcdPdscp"),
        Premium = (decimal)Num(p.Body, "PolNetFcPrem") + (decimal)Num(p.Body, "PolNetPremFcVat"),
        Status = Status(p),
        PolicyExpiryStatus = "None",
        Registration = Str(p.Body, "PolVehPlateSerial"),
        VehicleMake = IxtaDexVehicles.FirstOrDefault(v => v.Vehuid.ToString() == Str(p.Body, "PolOwnVehCd"))?.VehMake,
        Model = IxtaDexVehicles.FirstOrDefault(v => v.Vehuid.ToString() == Str(p.Body, "PolOwnVehCd"))?.VehModel,
        TpinExpired = false,
        IsSelected = false,
        IsExpanded = false,
    };

    // ---- payment, files, certificate (HttpClientService, PolicyConvertFileClient, GlobalVariable) ----

    void MapIxtaDexPayments(WebApplication app)
    {
        // starts a payment for the user's unpaid policy; threeDsToken is the gateway page's address
        app.MapPost("/payment/execute", (HttpRequest request, string jsonStr) => Mine(request, user =>
        {
            long polUid;
            try { polUid = JsonNode.Parse(jsonStr ?? "")?["polUid"]?.GetValue<long>() ?? 0; }
            catch (Exception e) when (e is JsonException or InvalidOperationException or FormatException) { polUid = 0; }
            var p = IxtaDexPolicyStore.FirstOrDefault(x => x.User == user && x.PolUid == polUid);
            if (p == null) return Results.NotFound();
            if (p.Paid) return Results.BadRequest("This policy is already paid.");
            var amount = (decimal)(Num(p.Body, "PolNetFcPrem") + Num(p.Body, "PolNetPremFcVat"));
            var payment = new IxtaDexPayment { PayUid = Convert.ToHexString(RandomNumberGenerator.GetBytes(8)), PolUid = polUid, Amount = amount, Status = "PENDING" };
            IxtaDexPayments.Add(payment);
            var page = $"{request.Scheme}://{request.Host}/payment/gateway/{payment.PayUid}";
            return Results.Json(new
            {
                pUid = polUid.ToString(CultureInfo.InvariantCulture), payUid = payment.PayUid, threeDsToken = page,
                amount = Money(amount), totalTransAmount = Money(amount), payStatus = payment.Status,
                description = $"Motor policy {Str(p.Body, "PolQuotNo")}", usrUid = user, payMethod = "CARD",
                result = "PENDING", message = "Complete the payment on the gateway page.",
            }, Json);
        }));

        // The gateway stand-in: no card is taken, the payment stays unpaid.
        app.MapGet("/payment/gateway/{payUid}", (string payUid) =>
        {
            IxtaDexPayment payment;
            lock (_ixtaDex)
            {
                payment = IxtaDexPayments.FirstOrDefault(x => x.PayUid == payUid);
                if (payment != null) payment.Status = "UNPAID";
            }
            return payment == null ? Results.NotFound()
                : Results.Content($"<html><body><h1>Payment</h1><p>The payment of SAR {Money(payment.Amount)} was not completed: this gateway takes no card payments. The policy remains unpaid.</p></body></html>", "text/html");
        });

        // the payment's state as text: the gateway never completes one, so UNPAID
        app.MapPost("/WH_T7/MobConfirmPayment/{confirm}/{payUid}", (HttpRequest request, string payUid) => Mine(request, user =>
        {
            var payment = IxtaDexPayments.FirstOrDefault(x => x.PayUid == payUid && PolicyOf(user, x.PolUid) != null);
            if (payment == null) return Results.NotFound();
            payment.Status = "UNPAID";
            return Results.Json(payment.Status, Json);
        }));

        // the names of the policy's files: its quotation, and once issued its schedule and certificate
        app.MapGet("/WH_T7/MobGetAttachPdf/{polUid:long}/{all}", (HttpRequest request, long polUid) =>
            PolicyOf(IxtaDexUser(request), polUid) is { } p ? Results.Json(FileNames(p), Json) : Results.NotFound());
        // where a file of the user's is downloaded from
        app.MapGet("/WH_T2/DownloadFile/{name}", (HttpRequest request, string name) =>
            FileOf(IxtaDexUser(request), name) != null ? Results.Json("/files/" + name, Json) : Results.NotFound());
        app.MapGet("/files/{name}", (HttpRequest request, string name) =>
            FileOf(IxtaDexUser(request), name) is { } p ? Results.File(IxtaDexPolicyPdf(p, name), "application/pdf", name) : Results.NotFound());

        // CertificateViewModel: the certificate of the issued policy with that uid or (numeric) policy number; its
        // DocumentType is empty once the policy has ended
        app.MapPost("/Api/Doc/List", (JsonObject r) =>
        {
            var number = Num(r, "PolicyNumber");
            IxtaDexPolicy p;
            lock (_ixtaDex) p = IxtaDexPolicyStore.FirstOrDefault(x => x.Paid && (x.PolUid == (long)number || x.PolicyNo == ((long)number).ToString(CultureInfo.InvariantCulture)));
            if (p == null) return Results.NotFound();
            return Results.Json(new[] { new { DocumentId = p.PolUid, DocumentType = Status(p) == "ACTIVE" ? "CERTIFICATE" : "" } }, Json);
        });
        app.MapGet("/api/Doc/{id:long}", (HttpRequest request, long id) =>
            PolicyOf(IxtaDexUser(request), id) is { Paid: true } p
                ? Results.Json(new { DocumentBase64 = Convert.ToBase64String(IxtaDexPolicyPdf(p, $"Certificate-{p.PolicyNo}.pdf")) }, Json)
                : Results.NotFound());
    }

    static List<string> FileNames(IxtaDexPolicy p) => p.Paid
        ? new() { $"Quotation-{p.PolUid}.pdf", $"Policy-{p.PolicyNo}.pdf", $"Certificate-{p.PolicyNo}.pdf" }
        : new() { $"Quotation-{p.PolUid}.pdf" };

    IxtaDexPolicy FileOf(string user, string name)
    {
        lock (_ixtaDex) return user == null ? null : IxtaDexPolicyStore.FirstOrDefault(p => p.User == user && FileNames(p).Contains(name));
    }

    /// The file as a one-page PDF written from the stored policy.
    byte[] IxtaDexPolicyPdf(IxtaDexPolicy p, string name)
    {
        var b = p.Body;
        var title = name.StartsWith("Certificate") ? "Certificate of motor insurance" : name.StartsWith("Policy") ? "Motor policy schedule" : "Motor insurance quotation";
        var lines = new List<string>
        {
            title,
            p.PolicyNo != null ? $"Policy number: {p.PolicyNo}" : $"Quotation number: {Str(b, "PolQuotNo")}",
            $"Insured: {Str(b, "PolAssrName")} (ID {Str(b, "PolAssrCivilId")})",
            $"Vehicle: {Str(b, "PolOwnVehCdDscp")}",
            $"Cover: {Str(b, "PolTypCrcdPdscp")}",
            $"Period: {Date(b, "PolPolFmDt"):dd/MM/yyyy} to {Date(b, "PolPolToDt"):dd/MM/yyyy}",
            $"Premium: SAR {Money((decimal)Num(b, "PolNetFcPrem"))} + VAT SAR {Money((decimal)Num(b, "PolNetPremFcVat"))}",
            p.Paid ? "Status: paid" : "Status: unpaid",
        };
        return Pdf(lines);
    }

    /// A PDF of one A4 page with the lines in Helvetica, written by hand (objects, content stream, cross-reference table).
    static byte[] Pdf(IEnumerable<string> lines)
    {
        static string Esc(string s) => new string((s ?? "").Select(c => c < 128 ? c : '?').ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var content = new StringBuilder("BT /F1 12 Tf 50 790 Td 16 TL\n");
        foreach (var line in lines) content.Append($"({Esc(line)}) Tj T*\n");
        content.Append("ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.ASCII.GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream",
        };
        return PolicyPdf.Write(objects);
    }

    // ---- reading the app's JSON ----

    static string Str(JsonObject o, string name) =>
        o.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value is JsonValue v
            ? (v.TryGetValue<string>(out var s) ? s : v.ToJsonString().Trim('"')) : null;

    static double Num(JsonObject o, string name) =>
        double.TryParse(Str(o, name), NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : 0;

    static bool Bool(JsonObject o, string name) => bool.TryParse(Str(o, name), out var b) && b;

    static DateTime? Date(JsonObject o, string name) =>
        DateTime.TryParse(Str(o, name), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;

    static string Money(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);
}
