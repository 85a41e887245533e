// 001's account routes of the back-end stand-in: users with passwords, log-in by password or by a one-time password,
// sign-up (captcha, mobile and e-mail checks, registration, first profile update), codes sent by SMS or e-mail and
// checked, a new password after a checked code, and the SignalR hub the log-in joins. 001's users live here, apart
// from 003's (Accounts.cs): another app, another user store.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.SignalR;

namespace Backend;

/// A 001 user. Mobile is the number with its country code, digits only ("96550000001"); PasswordHash is what the app
/// sends at log-in: MD5 of the SHA-256 of the password, each as lower-case hex of the UTF-8 text; Gender a gender list
/// Value; IdNumber the identification number and Photo the Base64 picture the profile routes keep.
public sealed class IxtaUser
{
    public long UserId { get; set; }
    public string Mobile { get; set; }
    public string PhoneCountryCode { get; set; }
    public string OwnerCountryCode { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string DateOfBirth { get; set; }
    public string Gender { get; set; }
    public string Nationality { get; set; }
    public string PasswordHash { get; set; }
    public string Device { get; set; }
    public bool WelcomeSent { get; set; }
    public string IdNumber { get; set; }
    public string Photo { get; set; }
    public List<IxtaDexNotification> Notifications { get; } = new();
    public string CorpCode => "IXTADEX";
    public string FullName => $"{FirstName} {LastName}".Trim();
    /// The account code the app calls ParentCode (its SignalR group).
    public string ParentCode => "P" + UserId.ToString(CultureInfo.InvariantCulture);
}

public sealed record IxtaLoginRequest(string PhoneNo, string Password, string Device, int IsSendWelcomeEmail);
public sealed record IxtaOtpRequest(string ParentMobileNumber, string StartSmsWithCountry, string OtpMsg);
public sealed record IxtaValidateOtpRequest(string PhoneNumber, string Otp, string MsgType);
public sealed record IxtaRegisterRequest(string MobileNo, string OwnerCountryCode, string PhoneCountryCode, string FirstName,
    string LastName, string DateOfBirth, string Gender, string Nationality, string Email, string Password);
public sealed record IxtaProfileRequest(IxtaMobmUser MobUser, string Gender);
public sealed record IxtaSetPasswordRequest(string MobileNo, string Password);
public sealed record IxtaCaptchaRequest(string Token);
/// The app's ApiResponse as 001's callers read it: Status 1 = ok, HttpCode as the transport's, IsSuccess, Data.
public sealed record IxtaResponse<T>(int Status, int HttpCode, bool IsSuccess, string Message, T Data, int TotalCount = 0);
/// The app's MobmUser, the members the account routes fill or read.
public sealed record IxtaMobmUser(string UserId, string Stkmno, string Stkeerror, int Intis2fauseryn, string FirstName, string LastName,
    string Email, string ConPersonEmail, string DateOfBirth, string GenderId, string Nationality, string UserName, string UserMobile,
    string UserEmail, string AuthToken);
public sealed record IxtaParentDetails(string ParentCode, string FullName, string EmailAddress, string CorpCode, string GroupCode,
    string UserLibraryDocId, string profileDetails, string ProfilePicUrl, string CalendarReminder, bool IsConfirmedDetailsUpdateRequired,
    bool ImpotantDocsReqUpdate);
public sealed record IxtaLoginData(string AccessToken, IxtaParentDetails ParentDetails);
public sealed record IxtaRegisterData(IxtaMobmUser MobUser);

partial class Server
{
    /// 001's users by mobile number (country code and number, digits only); a test may add one directly.
    public ConcurrentDictionary<string, IxtaUser> IxtaUsers { get; } = new();
    /// Access tokens (32 hex characters, sent as the Bearer token) -> the user's mobile number.
    public ConcurrentDictionary<string, string> IxtaTokens { get; } = new();
    /// Codes sent and not yet used, by mobile number.
    public ConcurrentDictionary<string, Otp> IxtaOtps { get; } = new();
    /// How long a checked code lets the number log in, finish signing up or set a new password.
    static readonly TimeSpan IxtaGrantLifetime = TimeSpan.FromMinutes(10);
    /// Mobile numbers whose code was checked -> until when that lets them log in, sign up or set a password (once).
    public ConcurrentDictionary<string, DateTimeOffset> IxtaOtpGrants { get; } = new();
    /// Captcha tokens handed out and not yet verified -> until when they may be verified.
    public ConcurrentDictionary<string, DateTimeOffset> IxtaCaptchas { get; } = new();
    /// Hub connections that joined their user's group (SaveParent) -> the user's ParentCode.
    public ConcurrentDictionary<string, string> IxtaHubConnections { get; } = new();
    long _ixtaLastUserId = 1000;

    /// The user a Bearer token was issued to, or null.
    public IxtaUser IxtaUserOfToken(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : header.Trim();
        return token != "" && IxtaTokens.TryGetValue(token, out var mobile) ? IxtaUserOf(mobile) : null;
    }

    /// How 001 hashes a password before sending it: MD5(SHA-256(text)), both as lower-case hex of UTF-8 text.
    public static string IxtaHash(string password) =>
        Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(
            Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? ""))))));

    void MapIxtaDexAccounts(WebApplication app)
    {
        // Log-in by mobile number and hashed password. The welcome e-mail goes out once, on the first log-in that asks.
        app.MapPost("/api/Account/Login", (IxtaLoginRequest r) =>
        {
            var user = IxtaUserOf(r.PhoneNo);
            if (user == null || string.IsNullOrEmpty(r.Password) || !string.Equals(user.PasswordHash, r.Password, StringComparison.OrdinalIgnoreCase))
                return IxtaFail<IxtaLoginData>(401, "The mobile number or the password is wrong.");
            if (r.IsSendWelcomeEmail == 1 && !user.WelcomeSent)
            {
                user.WelcomeSent = true;
                Outbox.Email(user.Email, "Welcome to IxtaDex", $"Dear {user.FullName}, your IxtaDex account is ready.");
            }
            return IxtaOk(new IxtaLoginData(IxtaIssueToken(user), IxtaParent(user)), $"Welcome {user.FullName}");
        });

        // A log-in code for a registered number, sent by SMS; TotalCount is how many seconds it stays valid.
        app.MapPost("/api/Account/SendOtp", (IxtaOtpRequest r) =>
        {
            var user = IxtaUserOf(r.ParentMobileNumber);
            if (user == null) return IxtaFail<bool>(404, "This phone number is not registered.");
            var code = IxtaNewOtp(user.Mobile);
            Outbox.Sms(user.Mobile, $"{r.StartSmsWithCountry} {code} {r.OtpMsg}".Trim());
            return IxtaOk(true, "The OTP has been sent.", (int)Otp.Lifetime.TotalSeconds);
        });

        // Form {sPhone, type}: a new code by SMS for the number (sign-up, or again for a log-in).
        app.MapPost("/m1/otp/send", async (HttpRequest request) =>
        {
            var form = request.HasFormContentType ? await request.ReadFormAsync() : null;
            var mobile = IxtaDigits(form?["sPhone"]);
            if (mobile.Length < 8) return IxtaFail<string>(400, "Please enter a valid mobile number.");
            var code = IxtaNewOtp(mobile);
            Outbox.Sms(mobile, $"IxtaDex: {code} is your one-time password.");
            return IxtaOk<string>(null, "The OTP has been sent.", (int)Otp.Lifetime.TotalSeconds);
        });

        // /{phone}/{otp}: checks the code sent to the number; a right one lets the number finish signing up.
        app.MapGet("/m1/otp/validate/{phone}/{otp}", (string phone, string otp) =>
            IxtaCheckOtp(IxtaDigits(phone), otp) is { } error ? IxtaFail<string>(400, error) : IxtaOk<string>(null, "The OTP is valid."));

        // Checks a log-in code: the user (200), or 400 with the reason.
        app.MapPost("/api/Account/ValidateLoginOtp", (IxtaValidateOtpRequest r) =>
        {
            var user = IxtaUserOf(r.PhoneNumber);
            if (user == null) return Results.NotFound();
            if (IxtaCheckOtp(user.Mobile, r.Otp) is { } error) return Results.BadRequest(error);
            return Results.Json(IxtaMobm(user, null), Json);
        });

        // Logs in the number whose code was just checked: the user with Stkeerror "" (or the reason), 404 when unknown.
        app.MapPost("/api/Account/LoginOtp", (IxtaMobmUser r) =>
        {
            var user = IxtaUserOf(r.Stkmno);
            if (user == null) return Results.NotFound();
            if (!IxtaUseGrant(user.Mobile))
                return Results.Json(IxtaMobm(user, null) with { Stkeerror = "Please verify your mobile number with an OTP first." }, Json);
            return Results.Json(IxtaMobm(user, IxtaIssueToken(user)) with { Stkeerror = "" }, Json);
        });

        // Finishes the sign-up of the number whose code was just checked: the name of its user as a JSON string.
        app.MapPost("/api/Account/SignUp", (IxtaMobmUser r) =>
        {
            var user = IxtaUserOf(r.Stkmno);
            if (user == null || !IxtaUseGrant(user.Mobile)) return Results.NotFound();
            return Results.Json(user.FullName, Json);
        });

        // HttpCode 200 when an account uses the number / e-mail, 404 when none does.
        app.MapGet("/api/Account/CheckMobile/{mobile}", (string mobile) =>
            IxtaUserOf(mobile) != null ? IxtaOk<string>(null, "The mobile number is registered.") : IxtaFail<string>(404, "This phone number is not registered."));
        app.MapGet("/api/Account/CheckEmail", (string email) =>
            IxtaUserOfEmail(email) != null ? IxtaOk<string>(null, "The e-mail address is registered.") : IxtaFail<string>(404, "This e-mail address is not registered."));

        // Creates the account: mobile number = country code + number, one account per number and per e-mail; the
        // password is stored hashed as the app sends it at log-in. Answers the user with its id and access token.
        app.MapPost("/api/Account/Register", (IxtaRegisterRequest r, string device) =>
        {
            var mobile = IxtaMobileOf(r.PhoneCountryCode, r.MobileNo);
            if (mobile.Length < 8) return IxtaFail<IxtaRegisterData>(400, "Please enter a valid mobile number.");
            if (string.IsNullOrWhiteSpace(r.FirstName) || string.IsNullOrWhiteSpace(r.LastName)) return IxtaFail<IxtaRegisterData>(400, "Please enter your name.");
            if (string.IsNullOrWhiteSpace(r.Email) || !Regex.IsMatch(r.Email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                return IxtaFail<IxtaRegisterData>(400, "Please enter a valid e-mail address.");
            if (string.IsNullOrEmpty(r.Password) || r.Password.Length < 8) return IxtaFail<IxtaRegisterData>(400, "The password must have at least 8 characters.");
            IxtaUser user;
            lock (IxtaUsers)
            {
                if (IxtaUsers.ContainsKey(mobile)) return IxtaFail<IxtaRegisterData>(401, "An account with this mobile number already exists. Please log in.");
                if (IxtaUserOfEmail(r.Email) != null) return IxtaFail<IxtaRegisterData>(401, "An account with this e-mail address already exists. Please log in.");
                user = new IxtaUser
                {
                    UserId = Interlocked.Increment(ref _ixtaLastUserId), Mobile = mobile, PhoneCountryCode = IxtaDigits(r.PhoneCountryCode),
                    OwnerCountryCode = r.OwnerCountryCode, FirstName = r.FirstName.Trim(), LastName = r.LastName.Trim(), Email = r.Email.Trim(),
                    DateOfBirth = r.DateOfBirth, Gender = r.Gender, Nationality = r.Nationality, PasswordHash = IxtaHash(r.Password), Device = device,
                };
                IxtaUsers[mobile] = user;
            }
            return IxtaOk(new IxtaRegisterData(IxtaMobm(user, IxtaIssueToken(user))), "Your account has been created.");
        });

        // The signed-in user's own profile: the fields given (the whole user, or the gender alone) are saved.
        app.MapPost("/api/Account/Profile/{userId}", (string userId, IxtaProfileRequest r, HttpRequest request) =>
        {
            var user = IxtaUserOfToken(request);
            if (user == null || user.UserId.ToString(CultureInfo.InvariantCulture) != userId)
                return IxtaFail<long>(401, "Please log in again.");
            var m = r.MobUser;
            lock (IxtaUsers)
            {
                if (m?.ConPersonEmail is { } email && !string.IsNullOrWhiteSpace(email) && !email.Trim().Equals(user.Email, StringComparison.OrdinalIgnoreCase))
                {
                    if (IxtaUserOfEmail(email) != null) return IxtaFail<long>(409, "This e-mail address is already registered.");
                    user.Email = email.Trim();
                }
                if (!string.IsNullOrWhiteSpace(m?.FirstName)) user.FirstName = m.FirstName.Trim();
                if (!string.IsNullOrWhiteSpace(m?.LastName)) user.LastName = m.LastName.Trim();
                if (!string.IsNullOrWhiteSpace(m?.DateOfBirth)) user.DateOfBirth = m.DateOfBirth;
                if (!string.IsNullOrWhiteSpace(m?.Nationality)) user.Nationality = m.Nationality;
                if (!string.IsNullOrWhiteSpace(r.Gender ?? m?.GenderId)) user.Gender = r.Gender ?? m.GenderId;
            }
            return IxtaOk(user.UserId, "Your profile has been updated.");
        });

        // A new password for the number whose code was just checked (plain text in, stored hashed as at log-in).
        app.MapPost("/api/Account/SetPassword", (IxtaSetPasswordRequest r) =>
        {
            var user = IxtaUserOf(r.MobileNo);
            if (user == null) return IxtaFail<string>(404, "This phone number is not registered.");
            if (string.IsNullOrEmpty(r.Password) || r.Password.Length < 8) return IxtaFail<string>(400, "The password must have at least 8 characters.");
            if (!IxtaUseGrant(user.Mobile)) return IxtaFail<string>(401, "Please verify your mobile number with an OTP first.");
            user.PasswordHash = IxtaHash(r.Password);
            return IxtaOk<string>(null, "Your password has been changed.");
        });

        // The captcha widget's stand-in: a token handed out here is good for one verification within 2 minutes.
        app.MapGet("/api/Captcha/Token", () =>
        {
            var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
            IxtaCaptchas[token] = Clock.GetUtcNow().AddMinutes(2);
            return Results.Json(token, Json);
        });
        app.MapPost("/api/Captcha/Verify", (IxtaCaptchaRequest r) =>
        {
            var ok = r?.Token != null && IxtaCaptchas.TryRemove(r.Token, out var until) && Clock.GetUtcNow() <= until;
            return Results.Json(new { success = ok }, Json);
        });

        app.MapHub<IxtaDexHub>("/hubs/app");
    }

    IxtaUser IxtaUserOf(string mobile)
    {
        var digits = IxtaDigits(mobile);
        return digits != "" && IxtaUsers.TryGetValue(digits, out var user) ? user : null;
    }

    IxtaUser IxtaUserOfEmail(string email) =>
        string.IsNullOrWhiteSpace(email) ? null
            : IxtaUsers.Values.FirstOrDefault(u => string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));

    /// The number with its country code: a number given with "+" or "00" stands as it is, else the code goes first.
    static string IxtaMobileOf(string countryCode, string number)
    {
        var n = (number ?? "").Trim();
        if (n.StartsWith('+')) return IxtaDigits(n);
        if (n.StartsWith("00")) return IxtaDigits(n[2..]);
        return IxtaDigits(countryCode) + IxtaDigits(n);
    }

    static string IxtaDigits(string s) => new((s ?? "").Where(char.IsAsciiDigit).ToArray());

    string IxtaIssueToken(IxtaUser user)
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(16));
        IxtaTokens[token] = user.Mobile;
        return token;
    }

    /// A new 4-digit code for the number (the app's PIN page has four boxes); it replaces any earlier one.
    string IxtaNewOtp(string mobile)
    {
        var code = NewOtpCode();
        IxtaOtps[mobile] = new Otp { Code = code, Expires = Clock.GetUtcNow() + Otp.Lifetime };
        return code;
    }

    /// Null when the code is the one sent to the number and still valid (it is then used up and the number may log
    /// in, finish signing up or set a password once); else the reason. Wrong codes count; the last allowed try, like
    /// expiry, ends the code.
    string IxtaCheckOtp(string mobile, string code)
    {
        var error = CheckOtp(IxtaOtps, mobile, code, "The OTP is not valid.");
        if (error == null) IxtaOtpGrants[mobile] = Clock.GetUtcNow() + IxtaGrantLifetime;
        return error;
    }

    /// True (and used up) when the number's code was checked and the grant has not run out.
    bool IxtaUseGrant(string mobile) => IxtaOtpGrants.TryRemove(mobile, out var until) && Clock.GetUtcNow() <= until;

    IxtaParentDetails IxtaParent(IxtaUser u) => new(u.ParentCode, u.FullName, u.Email, u.CorpCode, "MOTOR",
        u.UserId.ToString(CultureInfo.InvariantCulture), IxtaDexProfileDetails(u), null, null, false, false);

    static IxtaMobmUser IxtaMobm(IxtaUser u, string token) => new(u.UserId.ToString(CultureInfo.InvariantCulture), u.Mobile, null, 0,
        u.FirstName, u.LastName, u.Email, u.Email, u.DateOfBirth, u.Gender, u.Nationality, u.FullName, u.Mobile, u.Email, token);

    static IResult IxtaOk<T>(T data, string message, int totalCount = 0) =>
        Results.Json(new IxtaResponse<T>(1, 200, true, message, data, totalCount), Json);

    static IResult IxtaFail<T>(int httpCode, string message) =>
        Results.Json(new IxtaResponse<T>(0, httpCode, false, message, default, 0), Json, statusCode: httpCode);
}

/// The app's hub: SaveParent joins a connection to its user's group (the access token must be the user's);
/// SendMessage passes a text on to the user's other connections as "ReceiveMessage".
partial class Server
{
    // What the 001 policy routes (IxtaDexPolicies.cs) ask of the user store: the user (by number) a token was issued to.
    partial void IxtaDexUserOf(string token, ref string user)
    {
        user = IxtaTokens.TryGetValue(token, out var mobile) ? mobile : null;
    }
}

public sealed class IxtaDexHub(Server server) : Hub
{
    public async Task SaveParent(string accessToken, string parentCode, string corpCode)
    {
        var user = accessToken != null && server.IxtaTokens.TryGetValue(accessToken, out var mobile) && server.IxtaUsers.TryGetValue(mobile, out var u) ? u : null;
        if (user == null || user.ParentCode != parentCode) throw new HubException("Please log in again.");
        Context.Items["parent"] = parentCode;
        server.IxtaHubConnections[Context.ConnectionId] = parentCode;
        await Groups.AddToGroupAsync(Context.ConnectionId, parentCode);
    }

    public override Task OnDisconnectedAsync(Exception exception)
    {
        server.IxtaHubConnections.TryRemove(Context.ConnectionId, out _);
        return base.OnDisconnectedAsync(exception);
    }

    public async Task SendMessage(string message)
    {
        // a connection that did not SaveParent (the driver screens' own) is known by the token it connected with
        if (!Context.Items.ContainsKey("parent"))
        {
            var token = Context.GetHttpContext()?.Request.Query["access_token"].ToString();
            var user = token != null && server.IxtaTokens.TryGetValue(token, out var mobile) && server.IxtaUsers.TryGetValue(mobile, out var u) ? u : null;
            if (user == null) throw new HubException("Please log in first.");
            await SaveParent(token, user.ParentCode, null);
        }
        await Clients.OthersInGroup((string)Context.Items["parent"]).SendAsync("ReceiveMessage", message);
    }
}
