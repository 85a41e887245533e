// Stands in for a phone's Xamarin.Forms platform (what Forms.Init and the renderers do): platform services, a
// main-thread queue with its SynchronizationContext, answers to DisplayAlert / DisplayActionSheet / prompts, and page
// Appearing/Disappearing on start, push, pop, modals, MainPage, Flyout Detail and tab changes. Used by stubs/Host and the tests.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Headless;

public sealed class HeadlessPlatform : IPlatformServices
{
    readonly ConcurrentQueue<Action> _queue = new();
    readonly SynchronizationContext _context;
    readonly List<string> _output = new();
    long _lastWork = Environment.TickCount64;
    [ThreadStatic] static bool t_isMain;
    static readonly object s_subscriber = new();                       // MessagingCenter keeps subscribers weakly
    public static HeadlessPlatform Current { get; private set; }
    public static readonly Dictionary<string, object> Store = new();   // what Application.Properties saved

    /// Every line written to the console since Init (dialogs, stand-ins' lines, the server's outbox).
    public IReadOnlyList<string> Output { get { lock (_output) return _output.ToArray(); } }
    /// The next dialog's answer (`yes`, `no`, a button's text, a prompt's text); used once, then the defaults apply.
    public string NextAnswer { get; set; }
    /// Shows dialogs without answering them, like a user who does not tap (for code that ends the app after one).
    public bool LeaveDialogsOpen { get; set; }
    /// Work outside the queue that is still running (e.g. the server serving a request); Settle waits for it.
    public Func<bool> Busy { get; set; } = () => false;
    public string RuntimePlatform { get; set; } = Device.Android;

    HeadlessPlatform() => _context = new MainContext(this);

    /// Call first (instead of Forms.Init). Each call gives a fresh platform (queue, Output, answers) for a test.
    public static HeadlessPlatform Init()
    {
        var first = Current == null;
        var p = Current = new HeadlessPlatform();
        p.Pump();                                                       // the calling thread becomes the UI thread
        Device.PlatformServices = p;
        Device.Info = new Info();
        Device.SetIdiom(TargetIdiom.Phone);
        Device.SetFlags(Array.Empty<string>());
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(new Resources());
        DependencyService.RegisterSingleton<IDeserializer>(new Deserializer());
        if (!first) return p;
        Console.SetOut(TextWriter.Synchronized(new Tee(Console.Out)));
        MessagingCenter.Subscribe<Page, AlertArguments>(s_subscriber, Page.AlertSignalName, (_, a) => Current.Alert(a));
        MessagingCenter.Subscribe<Page, ActionSheetArguments>(s_subscriber, Page.ActionSheetSignalName, (_, a) => Current.Sheet(a));
        MessagingCenter.Subscribe<Page, PromptArguments>(s_subscriber, Page.PromptSignalName, (_, a) => Current.Prompt(a));
        MessagingCenter.Subscribe<Page, bool>(s_subscriber, Page.BusySetSignalName, (_, busy) => { if (busy) Current.Print("LOADING"); });
        return p;
    }

    /// What a platform's LoadApplication does: mark pages as rendered (else DisplayAlert is queued forever),
    /// raise OnStart, and send Appearing/Disappearing as renderers do.
    public void Start(Application app)
    {
        app.DescendantAdded += (_, e) => { if (e.Element is Page pg) Enable(pg); };
        // A popup (Rg.Plugins.Popup's stand-in pushes it as a modal page) lies over the page: on a phone the page
        // under it neither disappears nor appears again.
        app.ModalPushed += (_, e) =>
        {
            var stack = app.MainPage.Navigation.ModalStack;
            if (!IsPopup(e.Modal)) (stack.Count > 1 ? stack[stack.Count - 2] : app.MainPage).SendDisappearing();
            Enable(e.Modal);
            e.Modal.SendAppearing();
        };
        app.ModalPopped += (_, e) =>
        {
            e.Modal.SendDisappearing();
            if (!IsPopup(e.Modal)) (app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage).SendAppearing();
        };
        app.PropertyChanging += (_, e) => { if (e.PropertyName == nameof(app.MainPage)) app.MainPage?.SendDisappearing(); };
        app.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(app.MainPage) || app.MainPage == null) return;
            Enable(app.MainPage);
            app.MainPage.SendAppearing();
        };
        Enable(app.MainPage);
        app.SendStart();
        app.MainPage.SendAppearing();
        Pump();
    }

    static bool IsPopup(Page page)
    {
        for (var t = page.GetType(); t != null; t = t.BaseType)
            if (t.FullName == "Rg.Plugins.Popup.Pages.PopupPage") return true;
        return false;
    }

    static void Enable(Page page)
    {
        foreach (var pg in new[] { page }.Concat(page.Descendants().OfType<Page>()).Where(pg => !pg.IsPlatformEnabled))
        {
            pg.IsPlatformEnabled = true;
            if (pg is NavigationPage nav)
            {
                nav.Pushed += (_, e) => { var s = nav.Navigation.NavigationStack; if (s.Count > 1) s[s.Count - 2].SendDisappearing(); e.Page.SendAppearing(); };
                nav.Popped += (_, e) => { e.Page.SendDisappearing(); nav.CurrentPage.SendAppearing(); };
                nav.PoppedToRoot += (_, e) => { ((PoppedToRootEventArgs)e).PoppedPages.LastOrDefault()?.SendDisappearing(); nav.CurrentPage.SendAppearing(); };
            }
            if (pg is TabbedPage tabs)
            {
                // The renderer shows the tab the user picks: the old one disappears, the new one appears.
                tabs.PropertyChanging += (_, e) => { if (e.PropertyName == nameof(tabs.CurrentPage)) tabs.CurrentPage?.SendDisappearing(); };
                tabs.CurrentPageChanged += (_, _) => tabs.CurrentPage?.SendAppearing();
            }
            if (pg is FlyoutPage flyout)
            {
                // The renderer shows both parts: each appears with the FlyoutPage, and a new Detail replaces the old.
                flyout.Appearing += (_, _) => { flyout.Flyout?.SendAppearing(); flyout.Detail?.SendAppearing(); };
                flyout.Disappearing += (_, _) => { flyout.Flyout?.SendDisappearing(); flyout.Detail?.SendDisappearing(); };
                flyout.PropertyChanging += (_, e) => { if (e.PropertyName == nameof(flyout.Detail)) flyout.Detail?.SendDisappearing(); };
                flyout.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName != nameof(flyout.Detail) || flyout.Detail == null) return;
                    Enable(flyout.Detail);
                    flyout.Detail.SendAppearing();
                };
            }
        }
    }

    public void Print(string s) => Console.WriteLine(s);

    // ---- dialogs: one line each; the answer is NextAnswer once, else accept / cancel / the initial text ----
    void Alert(AlertArguments a)
    {
        var line = $"ALERT {a.Title}: {a.Message}";
        if (LeaveDialogsOpen) { Print(line); return; }
        var answer = Take() is { } s ? s.Equals("yes", StringComparison.OrdinalIgnoreCase) || s.Equals(a.Accept, StringComparison.OrdinalIgnoreCase) : a.Accept != null;
        Print(a.Accept == null ? line : $"{line} [{a.Accept}/{a.Cancel}] -> {(answer ? a.Accept : a.Cancel)}");
        a.SetResult(answer);
    }

    void Sheet(ActionSheetArguments a)
    {
        var buttons = a.Buttons?.ToList() ?? new List<string>();
        var line = $"SHEET {a.Title}: {string.Join(" | ", buttons)} [{a.Cancel}]";
        if (LeaveDialogsOpen) { Print(line); return; }
        var s = Take();
        var answer = s == null || s.Equals("no", StringComparison.OrdinalIgnoreCase) ? a.Cancel
            : s.Equals("yes", StringComparison.OrdinalIgnoreCase) ? buttons.FirstOrDefault()
            : buttons.FirstOrDefault(b => b.Equals(s, StringComparison.OrdinalIgnoreCase))
              ?? buttons.FirstOrDefault(b => b.Contains(s, StringComparison.OrdinalIgnoreCase)) ?? a.Cancel;
        Print($"{line} -> {answer}");
        a.SetResult(answer);
    }

    void Prompt(PromptArguments a)
    {
        var line = $"PROMPT {a.Title}: {a.Message}";
        if (LeaveDialogsOpen) { Print(line); return; }
        var s = Take();
        var answer = s == null || s.Equals("yes", StringComparison.OrdinalIgnoreCase) ? a.InitialValue
            : s.Equals("no", StringComparison.OrdinalIgnoreCase) ? null : s;
        Print($"{line} -> {answer}");
        a.SetResult(answer);
    }

    string Take() { var s = NextAnswer; NextAnswer = null; return s; }

    // ---- the main-thread queue ----
    /// Runs queued main-thread work on the calling thread until the queue is empty.
    public void Pump()
    {
        t_isMain = true;   // await continuations and async-void exceptions come back here, as on a phone's UI thread
        SynchronizationContext.SetSynchronizationContext(_context);
        while (_queue.TryDequeue(out var a)) { a(); _lastWork = Environment.TickCount64; }
    }

    /// Pumps until cond() holds (timers fire on pool threads and post here).
    public bool RunUntil(Func<bool> cond, int timeoutMs = 5000)
    {
        var end = Environment.TickCount64 + timeoutMs;
        for (Pump(); !cond(); Pump()) { if (Environment.TickCount64 > end) return false; Thread.Sleep(1); }
        return true;
    }

    /// True when nothing ran on the main thread for quietMs and nothing outside it is Busy.
    public bool IsQuiet(int quietMs = 300) => _queue.IsEmpty && !Busy() && Environment.TickCount64 - _lastWork >= quietMs;

    /// Pumps until the app has been quiet for quietMs (animations, timers and requests done), or maxMs passed.
    public bool Settle(int quietMs = 300, int maxMs = 15000)
    {
        _lastWork = Environment.TickCount64;
        return RunUntil(() => IsQuiet(quietMs), maxMs);
    }

    /// For async code under test: pumps until the task is done (an xunit `async Task` test that awaits real
    /// asynchronous work would otherwise wait forever, its continuation sits in the queue nobody pumps).
    public void Await(Task task, int timeoutMs = 5000)
    {
        if (!RunUntil(() => task.IsCompleted, timeoutMs)) throw new TimeoutException("main-thread queue did not finish the task");
        task.GetAwaiter().GetResult();
    }

    // ---- IPlatformServices ----
    public bool IsInvokeRequired => !t_isMain;
    public void BeginInvokeOnMainThread(Action action) => _queue.Enqueue(action);
    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer t = null;
        t = new Timer(_ => BeginInvokeOnMainThread(() =>
        { if (callback()) t.Change(interval, Timeout.InfiniteTimeSpan); else t.Dispose(); }), null, interval, Timeout.InfiniteTimeSpan);
    }
    public Ticker CreateTicker() => new HeadlessTicker();
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
    public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
    public Color GetNamedColor(string name) => Color.Default;
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
        size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 17, NamedSize.Large => 22, _ => 14 };
    public SizeRequest GetNativeSize(VisualElement view, double w, double h) => new(new Size(100, 40));
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken ct) => new HttpClient().GetStreamAsync(uri, ct);
    public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();
    public void OpenUriAction(Uri uri) => Print($"OPEN {uri}");
    public void QuitApplication() => Print("QUIT");
    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    sealed class MainContext(HeadlessPlatform p) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => p.BeginInvokeOnMainThread(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }
    /// Console.Out copy: each whole line also goes to the current platform's Output.
    sealed class Tee(TextWriter inner) : TextWriter
    {
        readonly StringBuilder _line = new();
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char c) { inner.Write(c); Keep(c); }
        public override void Write(string s) { inner.Write(s); foreach (var c in s ?? "") Keep(c); }
        public override void Write(char[] b, int i, int n) { inner.Write(b, i, n); for (var k = i; k < i + n; k++) Keep(b[k]); }
        void Keep(char c)
        {
            if (c != '\n') { _line.Append(c); return; }
            var s = _line.ToString().TrimEnd('\r');
            _line.Clear();
            var o = Current._output;
            lock (o) o.Add(s);
        }
        public override void Flush() => inner.Flush();
    }
    sealed class Info : DeviceInfo
    {
        public override Size PixelScreenSize => new(1080, 1920);
        public override Size ScaledScreenSize => new(360, 640);
        public override double ScalingFactor => 3;
    }
    /// The app's own storage (UriImageSource keeps its image cache there): a folder under the temp directory.
    sealed class Storage : IIsolatedStorageFile
    {
        static readonly string s_root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "headless-store-" + Environment.ProcessId)).FullName;
        static string At(string path) => Path.Combine(s_root, path);
        public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(At(path)); return Task.CompletedTask; }
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(At(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(At(path), mode, access));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(File.Open(At(path), mode, access, share));
    }
    sealed class Resources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
    sealed class Deserializer : IDeserializer
    {
        public Task<IDictionary<string, object>> DeserializePropertiesAsync() =>
            Task.FromResult<IDictionary<string, object>>(new Dictionary<string, object>(Store));
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        { Store.Clear(); foreach (var kv in properties) Store[kv.Key] = kv.Value; return Task.CompletedTask; }
    }
    sealed class HeadlessTicker : Ticker
    {
        Timer _timer;
        protected override void EnableTimer() =>
            _timer = new Timer(_ => Device.BeginInvokeOnMainThread(() => SendSignals()), null, 0, 16);
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
    }
}
