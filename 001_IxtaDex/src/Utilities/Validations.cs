using System;
using IxtaDex.Services;

namespace IxtaDex.Utilities
{
    public static class Validations
    {
        /// <summary>
        /// What a screen's catch block does with an exception: it goes to the app's log with the
        /// screen and the method it came from.
        /// </summary>
        public static void MobileCatchBlock(string pageName, Exception exception, string methodName)
        {
            AppLog.Write("ERROR", pageName + "." + methodName + ": " + exception);
        }
    }
}
