extern alias IxtaDexApp;
using Backend;
using Headless;
using Xamarin.Forms;
using IxtaDexApplication = IxtaDexApp::IxtaDex.App;
using Settings = IxtaDexApp::IxtaDex.Helpers.Settings;

/// 001 started as the Host starts it: headless platform, the back end on a free local port, new App(), OnStart.
/// Each run is a phone on which the app was never used (the saved Application.Properties are cleared) unless
/// `stored` puts there, through the app's own settings, what earlier use left.
public sealed class IxtaDexRun : IDisposable
{
    public HeadlessPlatform Platform { get; } = HeadlessPlatform.Init();
    public Server Server { get; } = Server.Start();
    public Application App { get; private set; }
    public Screen Screen { get; private set; }

    /// stored: runs once the App exists and before it starts (Application.Current.Properties can be written);
    /// configure: what the test changes in the server's state before the app starts; leaveDialogsOpen: dialogs are
    /// shown and never answered.
    public IxtaDexRun(Action stored = null, Action<Server> configure = null, bool leaveDialogsOpen = false)
    {
        Platform.Busy = () => Server.Busy;
        Platform.LeaveDialogsOpen = leaveDialogsOpen;
        HeadlessPlatform.Store.Clear();
        configure?.Invoke(Server);
        Settings.UrlApi = Server.BaseUrl;
        App = new IxtaDexApplication();
        stored?.Invoke();
        Screen = new Screen(Platform, App);
        Platform.Start(App);
        // the splash waits a second off the main thread, then routes
        Platform.RunUntil(() => Screen.Page.GetType().Name != "SplashScreen", 5000);
        Platform.Settle();
    }

    public void Tap(string target) { Screen.Tap(target); Platform.Settle(); }
    public void Type(string target, string text) { Screen.Type(target, text); Platform.Settle(); }
    public string Shown => Screen.Show();

    public void Dispose() => Server.Dispose();
}
