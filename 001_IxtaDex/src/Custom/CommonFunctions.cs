using System.Threading.Tasks;
using IxtaDex.Services;

namespace IxtaDex.Custom
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Writes an error and where it happened to the app's log.
        /// </summary>
        public static Task LogErrorAsync(string message, string stackTrace)
        {
            return Task.Run(() => AppLog.Write("ERROR", message + (string.IsNullOrEmpty(stackTrace) ? string.Empty : "\n" + stackTrace)));
        }
    }
}
