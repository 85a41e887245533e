extern alias Drarovio;
using Backend;
using Headless;
using Xamarin.Forms;
using AppConstant = Drarovio::IxtaDex.App.Drarovio.Models.AppConstant;
using DrarovioApp = Drarovio::IxtaDex.App.Drarovio.App;

/// 003 started as the Host starts it: headless platform, the back end on a free local port, new App(), OnStart.
public sealed class DrarovioRun : IDisposable
{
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

    public void Dispose() => Server.Dispose();
}
