// The phone's part: `dotnet run --project stubs/Host -- drarovio` (or `-- ixtadex`) sets up the headless platform, starts
// the back-end stand-in on a free 127.0.0.1 port, points the app at it, starts the app and reads commands (Run, below).
using System.Collections.Concurrent;
using Backend;
using Headless;
using Xamarin.Forms;

var apps = new Dictionary<string, Func<string, Application>>(StringComparer.OrdinalIgnoreCase);
AddApps(apps);
if (!apps.TryGetValue(args.FirstOrDefault() ?? "drarovio", out var create))
{
    Console.Error.WriteLine($"usage: dotnet run --project stubs/Host -- {string.Join("|", apps.Keys)}");
    return 2;
}

var platform = HeadlessPlatform.Init();
using var server = Server.Start();
platform.Busy = () => server.Busy;
var app = create(server.BaseUrl);
var screen = new Screen(platform, app);
platform.Start(app);

var commands = new BlockingCollection<string>();
new Thread(() => { for (string l; (l = Console.ReadLine()) != null;) commands.Add(l); commands.CompleteAdding(); }) { IsBackground = true }.Start();

// The screen is printed when another page shows (once the app is quiet, or after a second). A command is taken when
// the app is quiet (or 5 s after the last change, for pages that never stop animating), as a user waits for the screen.
Page seen = null, shown = null;
long seenAt = 0, lastCommand = 0;
var webChecked = false;
while (true)
{
    platform.Pump();
    var now = Environment.TickCount64;
    if (screen.Page != seen) { seen = screen.Page; seenAt = now; }
    var quiet = platform.IsQuiet() && now - lastCommand >= 300;
    if (!quiet) webChecked = false;
    else if (!webChecked && (webChecked = true) && screen.LoadWebViews()) continue;
    if (seen != shown && (quiet || now - seenAt > 1000)) { Console.Write(screen.Show()); shown = seen; }
    if (seen != shown || !quiet && now - Math.Max(seenAt, lastCommand) < 5000) { Thread.Sleep(5); continue; }
    if (!commands.TryTake(out var line, 5)) { if (commands.IsCompleted) break; continue; }
    lastCommand = Environment.TickCount64;
    if (Console.IsInputRedirected) Console.WriteLine($"> {line}");
    try { if (!Run(line.Trim())) break; }
    catch (Screen.Miss miss) { Console.WriteLine($"? {miss.Message}"); }
}
return 0;

bool Run(string line)
{
    var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    var rest = words.Length > 1 ? words[1].Trim() : "";
    var target = rest.StartsWith('"') && rest.IndexOf('"', 1) is var q and > 0 ? rest[1..q] : rest.Split(' ')[0];
    var value = rest.Substring(Math.Min(rest.Length, rest.StartsWith('"') ? target.Length + 2 : target.Length)).Trim();
    switch (words.FirstOrDefault()?.ToLowerInvariant())
    {
        case null: break;
        case "show": screen.LoadWebViews(); Console.Write(screen.Show()); break;
        case "tap": screen.Tap(target); break;
        case "type": screen.Type(target, value); break;
        case "pick": screen.Pick(target, value); break;
        case "date": screen.Date(target, value); break;
        case "check": screen.Check(target); break;
        case "back": screen.Back(); break;
        case "answer": platform.NextAnswer = rest; SetAnswer(rest); break;
        case "photo": SetPhoto(rest); break;
        case "finger": SetFinger(rest.Equals("ok", StringComparison.OrdinalIgnoreCase)); break;
        case "location": SetLocation(rest); break;
        case "quit": return false;
        default:
            Console.WriteLine("? show | tap N|text | type N|name TEXT | pick N|name ITEM | date N|name dd/MM/yyyy | check N|name | back | answer yes|no|TEXT | photo PATH | finger ok|fail | location LAT LON PLACE | quit");
            break;
    }
    return true;
}

partial class Program
{
    // Apps.cs: which app each start argument creates, its API setting pointed at the server's base URL.
    static partial void AddApps(Dictionary<string, Func<string, Application>> apps);
    // Devices.cs: the answers of the package stand-ins' devices (gallery/camera, fingerprint sensor, GPS and geocoder,
    // their dialogs).
    static partial void SetPhoto(string path);
    static partial void SetFinger(bool ok);
    static partial void SetLocation(string position);
    static partial void SetAnswer(string answer);
}
