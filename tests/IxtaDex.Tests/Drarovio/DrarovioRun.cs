extern alias Drarovio;
using System.Text.RegularExpressions;
using Backend;
using Headless;
using Xamarin.Forms;
using AppConstant = Drarovio::IxtaDex.App.Drarovio.Models.AppConstant;
using DrarovioApp = Drarovio::IxtaDex.App.Drarovio.App;

/// 003 started as the Host starts it: headless platform, the back end on a free local port, new App(), OnStart.
public sealed class DrarovioRun : IDisposable
{
    /// The test user's Qatar ID (its 4th to 6th digits, 634, a nationality of the seed) and mobile.
    public const string Qid = "28763412345";
    public const string Mobile = "55501234";

    public HeadlessPlatform Platform { get; } = HeadlessPlatform.Init();
    public Server Server { get; } = Server.Start();
    public Application App { get; private set; }
    public Screen Screen { get; private set; }

    /// configure: what the test changes in the server's state before the app starts; leaveDialogsOpen: dialogs are
    /// shown and never answered (for code that ends the process once its alert is closed).
    public DrarovioRun(Action<Server> configure = null, bool leaveDialogsOpen = false)
    {
        Platform.Busy = () => Server.Busy;
        Platform.LeaveDialogsOpen = leaveDialogsOpen;
        configure?.Invoke(Server);
        AppConstant.ApiBaseUrl = Server.BaseUrl;
        App = new DrarovioApp();
        Screen = new Screen(Platform, App);
        Platform.Start(App);
        // the splash checks the app's version, then shows login or an alert
        Platform.RunUntil(() => Screen.Page.GetType().Name != "SplashScreenPage" || Platform.Output.Any(l => l.StartsWith("ALERT")), 20000);
        Platform.Settle();
    }

    public void Tap(string target) { Screen.Tap(target); Platform.Settle(); }
    public void Type(string target, string text) { Screen.Type(target, text); Platform.Settle(); }
    public string Shown => Screen.Show();

    /// The test user in the server's users, as registration leaves one.
    public static void AddUser(Server server) =>
        server.Users[Qid] = new User { CivilId = Qid, Name = "Test User", Email = "test@mail.example", Mobile = Mobile, WhatsappYn = "N", FingerprintYn = "N" };

    /// From the login page: the QID, Get OTP, the OTP from the SMS the server sent, Continue.
    public void LogIn()
    {
        Type("feCivilId", Qid);
        Tap("Get OTP");
        EnterOtp(OtpOf(Server.Outbox.Sent.Last(m => m.Kind == "SMS")));
    }

    public void EnterOtp(string otp)
    {
        for (var i = 0; i < 4; i++) Type("feOtp" + (i + 1), otp[i].ToString());
        Tap("Continue");
    }

    public static string OtpOf(Backend.Message sms) => Regex.Match(sms.Text, @"\b\d{4}\b").Value;

    // ---- screen helpers of the job tests ----

    /// "Continue as Guest", then the product's home.
    public static void Guest(DrarovioRun run, string product)
    {
        run.Tap("Continue as Guest");
        run.Tap(product);
    }

    public static void BackTo(DrarovioRun run, string page)
    {
        while (run.Screen.Page.GetType().Name != page) { run.Screen.Back(); run.Platform.Settle(); }
    }

    public static void Date(DrarovioRun run, string label, string date)
    {
        run.Screen.Date(Line(run, "Date:", Line(run, label)), date);
        run.Platform.Settle();
    }

    /// Toggles the first check box after the lines holding each text in turn (a product, then one of its covers).
    public static void CheckAfter(DrarovioRun run, params string[] texts)
    {
        var at = "0";
        foreach (var t in texts) at = Line(run, t, at);
        run.Screen.Check(Line(run, "CheckBox", at));
        run.Platform.Settle();
    }

    /// The number of the first screen line after line `after` whose text holds `text`.
    public static string Line(DrarovioRun run, string text, string after = "0")
    {
        var lines = run.Screen.Lines();
        for (var i = int.Parse(after); i < lines.Count; i++)
            if (lines[i].Text.Contains(text)) return (i + 1).ToString();
        throw new Xunit.Sdk.XunitException($"no line '{text}' after line {after} on\n{run.Shown}");
    }

    public static string Photo()
    {
        var path = Path.Combine(Path.GetTempPath(), "ixtadex-photo.png");
        if (!File.Exists(path))
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
        return path;
    }

    public void Dispose() => Server.Dispose();
}
