using System.Globalization;
using System.Resources;

namespace IxtaDex.App.Drarovio.Localization
{
    /// <summary>
    /// Strongly typed access to the AppResources set (Localization/AppResources.resx), written by hand
    /// as no resource generator runs in the build. Every set in this folder is read in the culture
    /// held here.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// Manifest names of the sets in this folder: root namespace plus folder path.
        /// </summary>
        internal const string BaseNamePrefix = "IxtaDex.App.Drarovio.src.Localization.";

        private static ResourceManager resourceMan;

        internal AppResources()
        {
        }

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager(BaseNamePrefix + "AppResources", typeof(AppResources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Culture the labels are read in; null reads them in the thread's UI culture. Only the
        /// neutral (English) text is held, so every culture falls back to it.
        /// </summary>
        public static CultureInfo Culture { get; set; }
    }
}
