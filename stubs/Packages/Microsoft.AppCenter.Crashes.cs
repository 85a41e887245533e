// Stand-in for the NuGet package Microsoft.AppCenter.Crashes (error reports), with the member 001 calls.
// Each tracked error prints one line: CRASH <exception type>: <message> [<detail>].
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, string detail = null)
        {
            var line = "CRASH " + exception?.GetType().Name + ": " + exception?.Message;
            if (!string.IsNullOrEmpty(detail))
                line += " [" + detail + "]";
            Console.WriteLine(line.Replace("\r", " ").Replace("\n", " "));
        }
    }
}
