extern alias IxtaDexApp;
using System.Diagnostics;
using Backend;
using Headless;
using Xamarin.Forms;
using IxtaDexApplication = IxtaDexApp::IxtaDex.App;
using Settings = IxtaDexApp::IxtaDex.Helpers.Settings;

/// 001 started as the Host starts it: headless platform, the back end on a free local port, new App(), OnStart.
/// Each run is a phone on which the app was never used (the saved Application.Properties are cleared); Restart starts
/// the app again on the same phone, with what its use left there.
public sealed class IxtaDexRun : IDisposable
{
    /// The test user's mobile number (Kuwait), with its country code, and password.
    public const string Mobile = "50000001";
    public const string FullMobile = "96550000001";
    public const string Password = "Secret123";
    /// The login page's password box (a PasswordEntry) is the one entry there without a placeholder.
    public const string PasswordBox = "Entry ()";

    public HeadlessPlatform Platform { get; } = HeadlessPlatform.Init();
    public Server Server { get; } = Server.Start();
    public Application App { get; private set; }
    public Screen Screen { get; private set; }
    /// What the app asked of the server, one "METHOD /path status" a request, as its HttpClient reports them.
    public List<string> Requests { get; } = new();
    readonly ActivityListener _requests;

    /// configure: what the test changes in the server's state before the app starts; leaveDialogsOpen: dialogs are
    /// shown and never answered.
    public IxtaDexRun(Action<Server> configure = null, bool leaveDialogsOpen = false)
    {
        Platform.Busy = () => Server.Busy;
        Platform.LeaveDialogsOpen = leaveDialogsOpen;
        _requests = new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.AllData,
            ActivityStopped = a =>
            {
                var path = a.GetTagItem("url.full") is string url ? new Uri(url).AbsolutePath : a.DisplayName;
                lock (Requests) Requests.Add($"{a.GetTagItem("http.request.method")} {path} {a.GetTagItem("http.response.status_code")}");
            },
        };
        ActivitySource.AddActivityListener(_requests);
        HeadlessPlatform.Store.Clear();
        // a back end without the seed's customer (the Host's): the tests' users, vehicles, drivers and policies only
        Server.IxtaUsers.Clear(); Server.IxtaDexVehicles.Clear(); Server.IxtaDexDrivers.Clear(); Server.IxtaDexPolicyStore.Clear();
        configure?.Invoke(Server);
        Settings.UrlApi = Server.BaseUrl;
        Start();
    }

    void Start()
    {
        App = new IxtaDexApplication();
        Screen = new Screen(Platform, App);
        Platform.Start(App);
        // the splash waits a second off the main thread, then routes
        Platform.RunUntil(() => Screen.Page.GetType().Name != "SplashScreen", 5000);
        Platform.Settle();
    }

    /// The user leaves the app, which saves its Application.Properties as a phone does on sleep, and starts it again:
    /// a second App on the same phone.
    public void Restart()
    {
        App.SendSleep();
        Platform.Settle();
        Start();
    }

    public void Tap(string target) { Screen.Tap(target); Platform.Settle(); }
    public void Type(string target, string text) { Screen.Type(target, text); Platform.Settle(); }
    public string Shown => Screen.Show();

    /// The app after the test user skips the walkthrough and logs in through the login page; configure sets the
    /// server's state first.
    public static IxtaDexRun LoggedIn(Action<Server> configure = null)
    {
        var run = new IxtaDexRun(s => { AddUser(s); configure?.Invoke(s); });
        run.Tap("Skip");
        run.LogIn(Password);
        return run;
    }

    /// Settings, Logout: the login page shows again.
    public void LogOut()
    {
        Tap("Settings");
        Tap("Logout");
        Platform.RunUntil(() => Screen.Page.GetType().Name == "LoginPage");
        Platform.Settle();
    }

    /// The test user in the server's users, as sign-up and a profile edit leave one.
    public static IxtaUser AddUser(Server server) => server.IxtaUsers[FullMobile] = new IxtaUser
    {
        UserId = 900, Mobile = FullMobile, PhoneCountryCode = "965", FirstName = "Ali", LastName = "Salem", Email = "ali@mail.example",
        Gender = "M", IdNumber = "284012345678", PasswordHash = Server.IxtaHash(Password),
    };

    /// The country picker next to the mobile number: search, pick Kuwait (+965).
    public void PickKuwait()
    {
        Tap("+");
        Type("Search", "Kuwait");
        Tap("Kuwait");
    }

    /// From the login page: Kuwait, the test user's mobile number, the password, Login.
    public void LogIn(string password)
    {
        PickKuwait();
        Type("Mobile number", Mobile);
        Type(PasswordBox, password);
        Tap("Login");
    }

    public void Dispose()
    {
        _requests.Dispose();
        // The app's hub connection reconnects when the stopping server closes it, and the server then waits out its
        // 30 s grace period for it: the server stops in the background.
        _ = Task.Run(Server.Dispose);
    }
}
