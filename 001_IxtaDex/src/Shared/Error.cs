using System;
using IxtaDex.Services;

namespace IxtaDex.Shared.Helpers
{
    public static class Error
    {
        /// <summary>
        /// Writes the exception to the app's log.
        /// </summary>
        public static void LogError(Exception exception)
        {
            AppLog.Write(exception);
        }
    }
}
