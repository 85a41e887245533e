// Routes of the back-end stand-in for 001's profile, settings and information screens: profile edit,
// mobile-code and gender lists, profile photo, notifications, change password, rating feedback, the country list and
// the privacy, terms and FAQ texts. Reference data comes from seed.json (IxtaDexProfile). 001's users, passwords and
// tokens are the 001 accounts routes' (IxtaDexAccounts.cs).
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Backend;

/// One of a user's notifications, as the app's MobmNotification reads it.
public sealed record IxtaDexNotification(long NfUid, string NfUsrId, string NfType, string NfDesc, DateTime NfCrDt,
    string NfActiveYn = "Y", bool IsNfActive = true, string NfReadYn = "N");

/// A rating (1 to 5) with its feedback, as received.
public sealed record IxtaDexFeedback(string UserCode, long Rating, string Feedback, DateTimeOffset Received);

/// seed.json's IxtaDexProfile: the insurer's countries (with their dial codes, also the mobile-code list), genders,
/// and the texts by language ("en", "ar").
public sealed class IxtaDexProfileSeed
{
    public List<IxtaDexCountry> Countries { get; set; } = new();
    public List<IxtaDexItem> Genders { get; set; } = new();
    public Dictionary<string, string> PrivacyPolicy { get; set; } = new();
    public Dictionary<string, string> TermsAndConditions { get; set; } = new();
    public Dictionary<string, List<IxtaDexFaq>> Faq { get; set; } = new();
}

public sealed record IxtaDexCountry(string Code, string Name, string DialCode);
public sealed record IxtaDexItem(string Value, string Text);
public sealed record IxtaDexFaq(string Question, string Answer);

public sealed partial class Seed
{
    public IxtaDexProfileSeed IxtaDexProfile { get; set; } = new();
}

/// The app's request bodies.
public sealed record IxtaDexEditProfile(string IdentificationNumber, string Gender, string CountryCode, string MobileNumber, string Email);
public sealed record IxtaDexChangePassword(string UserId, string NewPassword, string OldPassword);
public sealed record IxtaDexPhotoUpdate(string CustomerCode, string MemID, string ImgSource, string ImgByte);
public sealed record IxtaDexRating(bool IsSent, long Rating, string Feedback, string Email);

partial class Server
{
    /// Ratings received, oldest first.
    public List<IxtaDexFeedback> IxtaDexFeedbacks { get; } = new();

    void MapIxtaDexProfile(WebApplication app)
    {
        var seed = Seed.IxtaDexProfile;

        // P1: the bearer's identification number, gender, mobile (region and national number) and e-mail; Result is the
        // user's id. Gender and region must be on the lists; the number 6 to 12 digits; e-mail a@b; neither another user's.
        app.MapPost("/api/Users/EditProfile", (HttpRequest request, IxtaDexEditProfile r) =>
        {
            var user = IxtaUserOfToken(request);
            if (user == null) return Results.Json(Envelope(false, "Please log in again.", 0L), Json, statusCode: 401);
            var country = seed.Countries.FirstOrDefault(c => c.Code.Equals(r.CountryCode ?? "", StringComparison.OrdinalIgnoreCase));
            var number = (r.MobileNumber ?? "").Trim();
            string error =
                string.IsNullOrWhiteSpace(r.IdentificationNumber) ? "The identification number is required." :
                !seed.Genders.Any(g => g.Value == r.Gender) ? "Please choose a gender." :
                country == null ? "Please choose the country of your mobile number." :
                !Regex.IsMatch(number, "^[0-9]{6,12}$") ? "Please enter a valid mobile number." :
                !Regex.IsMatch((r.Email ?? "").Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "Please enter a valid e-mail address." :
                null;
            var mobile = country?.DialCode + number;
            lock (IxtaUsers)
            {
                if (error == null && IxtaUsers.TryGetValue(mobile, out var other) && other != user)
                    error = "This mobile number belongs to another user.";
                if (error == null && IxtaUserOfEmail(r.Email) is { } owner && owner != user)
                    error = "This e-mail address is already registered.";
                if (error != null) return Results.Json(Envelope(false, error, 0L), Json);
                user.IdNumber = r.IdentificationNumber.Trim();
                user.Gender = r.Gender;
                IxtaUsers.TryRemove(user.Mobile, out _);   // the users and their tokens go by the mobile number
                IxtaUsers[mobile] = user;
                foreach (var token in IxtaTokens.Where(t => t.Value == user.Mobile).Select(t => t.Key).ToList()) IxtaTokens[token] = mobile;
                user.PhoneCountryCode = country.DialCode;
                user.Mobile = mobile;
                user.Email = r.Email.Trim();
                Notify(user, "P", "Your profile has been updated.");
            }
            return Results.Json(Envelope(true, "Your profile has been updated.", user.UserId), Json);
        });

        // P2, P3: the mobile-code list (one group) and the gender list.
        app.MapGet("/api/Users/GetMobileCodeList", () =>
        {
            var codes = seed.Countries.Select(c => new { Value = c.Code, Text = "+" + c.DialCode, Code = c.DialCode, Name = c.Name }).ToList();
            return Results.Json(new { Status = 1, IsSuccessStatus = true, Result = codes, GenericResult = new[] { codes } }, Json);
        });
        app.MapGet("/api/Users/GetGenderList", () => Results.Json(Envelope(true, null, seed.Genders), Json));

        // P4: a photo for the member (MemID, its ParentCode) of the company (CustomerCode); ImgByte must be Base64. Result
        // is the user's id.
        app.MapPost("/MobImage/ProfileUpdate", (IxtaDexPhotoUpdate r) =>
        {
            var user = IxtaUsers.Values.FirstOrDefault(u => u.ParentCode == r.MemID && u.CorpCode == r.CustomerCode);
            if (user == null) return Results.Json(Envelope(false, "Member not found.", 0L), Json, statusCode: 404);
            if (string.IsNullOrEmpty(r.ImgByte) || !Convert.TryFromBase64String(r.ImgByte, new byte[r.ImgByte.Length], out var size) || size == 0)
                return Results.Json(Envelope(false, "The picture could not be read.", 0L), Json);
            lock (IxtaUsers)
            {
                user.Photo = r.ImgByte;
                Notify(user, "P", "Your profile photo has been changed.");
            }
            return Results.Json(Envelope(true, "Your profile photo has been changed.", user.UserId), Json);
        });

        // P5: the bearer's notifications, newest first.
        app.MapGet("/api/Notification/List", (HttpRequest request) =>
        {
            var user = IxtaUserOfToken(request);
            if (user == null) return Results.Unauthorized();
            lock (IxtaUsers)
                return Results.Json(new { ListNotification = user.Notifications.OrderByDescending(n => n.NfCrDt).ThenByDescending(n => n.NfUid).ToList() }, Json);
        });

        // P6: the bearer changes its own password (UserId must be the bearer's ParentCode); the next login takes the new one.
        // Status 1 with ResultData naming what changed; else Status 0.
        app.MapPost("/api/Account/ChangePassword", (HttpRequest request, IxtaDexChangePassword r) =>
        {
            var user = IxtaUserOfToken(request);
            if (user == null || user.ParentCode != r.UserId) return Results.Json(new { Status = 0, StatusMessage = "Please log in again." }, Json, statusCode: 401);
            if (string.IsNullOrWhiteSpace(r.NewPassword) || r.NewPassword.Length < 8)
                return Results.Json(new { Status = 0, StatusMessage = "The new password must have at least 8 characters." }, Json);
            lock (IxtaUsers)
            {
                user.PasswordHash = IxtaHash(r.NewPassword);
                Notify(user, "S", "Your password has been changed.");
            }
            var changed = new[] { new[] { new { Code = user.ParentCode, Text = "Password", Value = "Changed" } } };
            return Results.Json(new { Status = 1, StatusMessage = "Your password has been changed.", ResultData = changed }, Json);
        });

        // P7: a rating of 1 to 5 from the bearer; 4 or less needs feedback.
        app.MapPost("/api/Users/RatingFeedback", (HttpRequest request, IxtaDexRating r) =>
        {
            var user = IxtaUserOfToken(request);
            if (user == null) return Results.Json(Envelope(false, "Please log in again.", 0L), Json, statusCode: 401);
            if (r.Rating < 1 || r.Rating > 5) return Results.Json(Envelope(false, "Please rate from 1 to 5.", 0L), Json);
            if (r.Rating <= 4 && string.IsNullOrWhiteSpace(r.Feedback))
                return Results.Json(Envelope(false, "Please tell us what we can do better.", 0L), Json);
            lock (IxtaDexFeedbacks) IxtaDexFeedbacks.Add(new IxtaDexFeedback(user.ParentCode, r.Rating, r.Feedback ?? "", Clock.GetUtcNow()));
            return Results.Json(Envelope(true, "Thank you for your feedback.", (long)r.Rating), Json);
        });

        // P8: the insurer's countries (region code and name).
        app.MapGet("/api/Country/FindAllAsync", () =>
            Results.Json(seed.Countries.Select(c => new { c.Code, c.Name }).ToList(), Json));

        // P9: the texts in the asked language (else English): privacy policy, terms (a JSON string) and the FAQ (Text is
        // the question, Description the answer).
        app.MapGet("/api/Content/PrivacyPolicy", (string lang = null) => Results.Json(Text(seed.PrivacyPolicy, lang), Json));
        app.MapGet("/api/Content/TermsAndConditions", (string lang = null) => Results.Json(Text(seed.TermsAndConditions, lang), Json));
        app.MapGet("/api/Content/Faq", (string lang = null) =>
        {
            var faq = lang != null && seed.Faq.TryGetValue(lang, out var asked) ? asked : seed.Faq.GetValueOrDefault("en") ?? new();
            return Results.Json(faq.Select(f => new { Text = f.Question, Description = f.Answer }).ToList(), Json);
        });
    }

    /// The app's ApiResponse: its success flags, the message and the payload as Result.
    static object Envelope<T>(bool ok, string message, T result) =>
        new { Status = ok ? 1 : 0, IsSuccessStatus = ok, IsSuccess = ok, StatusMessage = message, Message = message, Result = result };

    static string Text(Dictionary<string, string> texts, string lang) =>
        lang != null && texts.TryGetValue(lang, out var text) ? text : texts.GetValueOrDefault("en");

    long _notificationUid;

    /// Adds a notification for the user (call with IxtaUsers locked).
    void Notify(IxtaUser user, string type, string text) =>
        user.Notifications.Add(new IxtaDexNotification(Interlocked.Increment(ref _notificationUid), user.ParentCode, type, text, Clock.GetUtcNow().UtcDateTime));

    /// The login answer's ParentDetails.profileDetails: the user as the app's MobmUser (JSON), which the profile shows.
    string IxtaDexProfileDetails(IxtaUser user)
    {
        var country = Seed.IxtaDexProfile.Countries.FirstOrDefault(c => c.DialCode == user.PhoneCountryCode);
        var national = country != null && user.Mobile.StartsWith(country.DialCode) ? user.Mobile[country.DialCode.Length..] : user.Mobile;
        lock (IxtaUsers)
            return JsonSerializer.Serialize(new
            {
                UserId = user.UserId.ToString(CultureInfo.InvariantCulture), user.FirstName, user.LastName, user.Email, Mob_Num = national,
                UsrCountryCode = country?.Code, UsrCivilId = user.IdNumber, UsrGender = user.Gender, user.DateOfBirth, user.Nationality,
            }, Json);
    }
}
