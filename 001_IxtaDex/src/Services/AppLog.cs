using System;
using System.IO;

namespace IxtaDex.Services
{
    /// <summary>
    /// The app's log: each line goes to the debug output and is appended to IxtaDex.log in the
    /// app's local data folder. Logging never throws.
    /// </summary>
    internal static class AppLog
    {
        static readonly object gate = new object();

        internal static void Write(string level, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + text;
            System.Diagnostics.Debug.WriteLine(line);
            try
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(folder))
                    return;
                lock (gate)
                    File.AppendAllText(Path.Combine(folder, "IxtaDex.log"), line + Environment.NewLine);
            }
            catch (Exception)
            {
                // A log that cannot be written is left out; the app goes on.
            }
        }

        internal static void Write(Exception ex)
        {
            Write("ERROR", ex == null ? string.Empty : ex.ToString());
        }
    }
}
