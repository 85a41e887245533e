// Routes for the apps' users of the back-end stand-in: registration, one-time passwords and log-in (tokens), the
// profile, the CRM data of a civil ID and the dashboard's recent quotes. Users, tokens and OTPs live here; quotes and
// policies belong to the quote routes, read through the hooks at the end of this file.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Backend;

/// A registered user; CivilId is the Qatar ID (11 digits) and the app's UserId. Yn fields hold "Y" or "N".
public sealed class User
{
    public string CivilId { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Mobile { get; set; }
    public string WhatsappYn { get; set; }
    public string FingerprintYn { get; set; }
}

/// A one-time password sent by SMS: valid until Expires, for at most Otp.MaxTries wrong entries; consumed on use.
public sealed class Otp
{
    public const int MaxTries = 3;
    public static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(5);
    public string Code { get; set; }
    public DateTimeOffset Expires { get; set; }
    public int Tries { get; set; }
}

public sealed record UserAuthenticationRequest(string CivilId, string LoginId, string LoginOtp, string IsFingerPrintEnabled);
public sealed record UserRegisterationRequest(string Name, string CivilId, string Email, string MobileNo, string WhatsappNotfnYn,
    string IsFingerPrintEnabled);
/// The app's MobmUser as the log-in and profile routes send it.
public sealed record UserDto(string UserId, string UserName, string UserEmail, string UserMobile, string WhatsappNotfnYn);
public sealed record UserAuthenticationResponse(UserDto User, string AuthToken);
public sealed record DashActions(string DaPoluid, string DaLobCode, string DaType, string DaRefNo, string DaActionMsg,
    string DabtnText);

partial class Server
{
    /// Registered users by civil ID; a test may add one directly.
    public Dictionary<string, User> Users { get; } = new();
    /// Issued log-in tokens (32 hex characters, sent back as the Authorization header's scheme) -> civil ID.
    public Dictionary<string, string> Tokens { get; } = new();
    /// Pending log-in OTPs by civil ID.
    public Dictionary<string, Otp> Otps { get; } = new();

    void MapAccounts(WebApplication app)
    {
        // U3: Qatar ID of 11 digits, name, e-mail and mobile required; one user per Qatar ID.
        app.MapPost("/Api/User/RegisterUser", (UserRegisterationRequest r) =>
        {
            if (Invalid(r) is { } error) return Answer(0, error);
            lock (Users)
            {
                if (Users.ContainsKey(r.CivilId)) return Answer(0, "A user with this Qatar ID is already registered. Please log in.");
                Users[r.CivilId] = new User
                {
                    CivilId = r.CivilId, Name = r.Name.Trim(), Email = r.Email.Trim(), Mobile = r.MobileNo.Trim(),
                    WhatsappYn = r.WhatsappNotfnYn ?? "N", FingerprintYn = "N",
                };
            }
            return Answer(1, "Registration successful. Please log in with your Qatar ID.");
        });

        // U1: a new 4-digit OTP for a registered user, sent by SMS to the user's mobile; it replaces any earlier one.
        app.MapPost("/Api/User/GenerateUserOTP", (UserAuthenticationRequest r) =>
        {
            var user = UserOf(r.CivilId);
            if (user == null) return Answer(0, "This Qatar ID is not registered. Please register first.");
            var code = NewOtpCode();
            lock (Otps) Otps[user.CivilId] = new Otp { Code = code, Expires = Clock.GetUtcNow() + Otp.Lifetime };
            Outbox.Sms(user.Mobile, $"Your login OTP is {code}. It is valid for {Otp.Lifetime.TotalMinutes:0} minutes.");
            return Answer(1, $"An OTP has been sent to your mobile number ending {Last(user.Mobile, 4)}.");
        });

        // U2: "Y" logs in by fingerprint if the user turned it on; otherwise the OTP must match, unexpired, and is consumed.
        app.MapPost("/Api/User/AuthenticateUser", (UserAuthenticationRequest r) =>
        {
            var user = UserOf(r.CivilId);
            if (r.IsFingerPrintEnabled == "Y")
            {
                if (user?.FingerprintYn != "Y")
                    return Answer(0, "Fingerprint login is not enabled for this user. Please log in with an OTP.");
            }
            else if (user == null) return Answer(0, "Invalid OTP");
            else if (CheckOtp(user.CivilId, r.LoginOtp) is { } error) return Answer(0, error);
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
            lock (Tokens) Tokens[token] = user.CivilId;
            return new ApiResponse<UserAuthenticationResponse>(1, $"Welcome {user.Name}", new(Dto(user), token));
        });

        // U4: the user, or 404.
        app.MapGet("/Api/User/GetMyProfileDetails/{userId}", (string userId) =>
            UserOf(userId) is { } user ? Results.Json(Dto(user), Json) : Results.NotFound());

        // U5: saves the user's details and fingerprint choice (same required fields as registration).
        app.MapPost("/Api/User/UpdateUserDetails", (UserRegisterationRequest r) =>
        {
            var user = UserOf(r.CivilId);
            if (user == null) return Answer(0, "User not found.");
            if (Invalid(r) is { } error) return Answer(0, error);
            lock (Users)
            {
                user.Name = r.Name.Trim();
                user.Email = r.Email.Trim();
                user.Mobile = r.MobileNo.Trim();
                user.WhatsappYn = r.WhatsappNotfnYn ?? user.WhatsappYn;
                user.FingerprintYn = r.IsFingerPrintEnabled == "Y" ? "Y" : "N";
            }
            return Answer(1, "Your profile has been updated.");
        });

        // G7: /{UserId}/{Language} (the user id may be empty): the newest 5 open quotes, then policies due for renewal.
        app.MapGet("/Api/User/FetchRecentQuotes/{**rest}", (string rest) =>
        {
            var parts = (rest ?? "").Split('/');
            var arabic = parts.Length > 1 && parts[1].Equals("BL", StringComparison.OrdinalIgnoreCase);
            var quotes = parts[0] != "" ? QuotesOf(parts[0]) : new List<UserQuote>();
            var cards = quotes.Where(q => q.Status != "P").OrderByDescending(q => q.Updated).Take(5)
                .Select(q => new DashActions(q.PolUid.ToString(CultureInfo.InvariantCulture), q.LobCode, "Q", q.QuotNo,
                    arabic ? $"عرض السعر {q.QuotNo} بانتظار الدفع" : $"Quote {q.QuotNo} pending payment", arabic ? "عرض" : "VIEW"))
                .Concat(quotes.Where(q => q.DueForRenewal).OrderBy(q => q.PolToDt)
                .Select(q => new DashActions(q.PolUid.ToString(CultureInfo.InvariantCulture), q.LobCode, "R", q.PolNo,
                    arabic ? $"الوثيقة {q.PolNo} تنتهي في {Day(q.PolToDt)}" : $"Policy {q.PolNo} expires {Day(q.PolToDt)}",
                    arabic ? "تجديد" : "RENEW")));
            return Results.Json(cards.ToList(), Json);
        });
    }

    User UserOf(string civilId)
    {
        lock (Users) return civilId != null && Users.TryGetValue(civilId.Trim(), out var user) ? user : null;
    }

    /// Null when the OTP is right (it is then consumed), else what the user is told. A wrong OTP counts a try; the
    /// last allowed try, like expiry, ends the OTP.
    string CheckOtp(string civilId, string code) => CheckOtp(Otps, civilId, code, "Invalid OTP");

    /// The check for either app's OTPs, by key; invalid is the app's text for a wrong or unknown code.
    string CheckOtp(IDictionary<string, Otp> otps, string key, string code, string invalid)
    {
        lock (otps)
        {
            if (!otps.TryGetValue(key, out var otp)) return invalid;
            if (Clock.GetUtcNow() > otp.Expires)
            {
                otps.Remove(key);
                return "The OTP has expired. Please request a new OTP.";
            }
            if (code == otp.Code)
            {
                otps.Remove(key);
                return null;
            }
            if (++otp.Tries < Otp.MaxTries) return invalid;
            otps.Remove(key);
            return invalid.TrimEnd('.') + ". Too many attempts: please request a new OTP.";
        }
    }

    /// A new 4-digit OTP code.
    static string NewOtpCode() => RandomNumberGenerator.GetInt32(10000).ToString("0000", CultureInfo.InvariantCulture);

    static string Invalid(UserRegisterationRequest r)
    {
        if (r.CivilId == null || !Regex.IsMatch(r.CivilId, "^[0-9]{11}$")) return "Please enter a valid Qatar ID (11 digits).";
        if (string.IsNullOrWhiteSpace(r.Name)) return "Name is required.";
        if (string.IsNullOrWhiteSpace(r.Email)) return "Email is required.";
        if (string.IsNullOrWhiteSpace(r.MobileNo)) return "Mobile number is required.";
        return null;
    }

    static ApiResponse<UserAuthenticationResponse> Answer(int status, string message) => new(status, message, null);

    static UserDto Dto(User u) => new(u.CivilId, u.Name, u.Email, u.Mobile, u.WhatsappYn);

    static string Day(DateTime? d) => d?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    static string Last(string s, int n) => s.Length <= n ? s : s[^n..];

    // ---- what the quote store (Quotes.cs) asks of the user store ----

    partial void UserOfToken(string token, ref string civilId)
    {
        lock (Tokens) if (Tokens.TryGetValue(token, out var id)) civilId = id;
    }

    partial void UserContact(string civilId, ref string name, ref string email, ref string mobile)
    {
        var user = UserOf(civilId);
        if (user == null) return;
        name = user.Name;
        email = user.Email;
        mobile = user.Mobile;
    }
}
