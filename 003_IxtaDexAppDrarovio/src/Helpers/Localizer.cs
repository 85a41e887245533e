using System.Collections.Generic;
using System.Resources;
using IxtaDex.App.Drarovio.Localization;

namespace IxtaDex.App.Drarovio.Helpers
{
    /// <summary>
    /// Reads a label from one of the resource sets in Localization (AppResources, ResGeneral,
    /// MotorPolicyStep1 ...) in the culture held by AppResources.Culture.
    /// </summary>
    public static class Localizer
    {
        private static readonly Dictionary<string, ResourceManager> managers = new Dictionary<string, ResourceManager>();

        /// <summary>
        /// Returns the text of <paramref name="key"/> in the set <paramref name="resx"/>, or null when
        /// the set holds no such key.
        /// </summary>
        public static string GetLabel(string resx, string key)
        {
            return GetManager(resx).GetString(key, AppResources.Culture);
        }

        private static ResourceManager GetManager(string resx)
        {
            if (resx == nameof(AppResources))
                return AppResources.ResourceManager;

            lock (managers)
            {
                ResourceManager manager;
                if (!managers.TryGetValue(resx, out manager))
                {
                    manager = new ResourceManager(AppResources.BaseNamePrefix + resx, typeof(AppResources).Assembly);
                    managers.Add(resx, manager);
                }
                return manager;
            }
        }
    }
}
