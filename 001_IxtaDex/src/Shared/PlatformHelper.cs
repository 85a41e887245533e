using System;
using System.IO;
using Xamarin.Forms;

namespace IxtaDex.Shared.HelperClasses
{
    public static class PlatformHelper
    {
        /// <summary>
        /// The folder downloads are saved in: Downloads under the user's personal folder.
        /// </summary>
        public static string GetDefaultDownloadPath()
        {
            string personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            if (string.IsNullOrEmpty(personal))
                personal = Path.GetTempPath();
            return Path.Combine(personal, "Downloads");
        }

        /// <summary>
        /// Hands the saved file to the device to open; false when there is no such file.
        /// </summary>
        public static bool OpenFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;

            Device.OpenUri(new Uri(path));
            return true;
        }
    }
}
