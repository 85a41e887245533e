using System.ComponentModel;
using System.Globalization;
using IxtaDex.App.Drarovio.Localization;

namespace IxtaDex.App.Drarovio.Helpers
{
    /// <summary>
    /// Source of the translation bindings made by TranslateExtension. Its indexer takes
    /// "Set.Key" (or "Set/Key", as binding paths cannot hold a dot); a bare key is read from
    /// AppResources. SetCulture switches the resource culture and refreshes every binding.
    /// </summary>
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        public static LocalizationResourceManager Instance { get; } = new LocalizationResourceManager();

        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string text]
        {
            get
            {
                int split = text.IndexOfAny(new[] { '.', '/' });
                if (split < 0)
                    return GetLocalizedString(text);
                return Localizer.GetLabel(text.Substring(0, split), text.Substring(split + 1));
            }
        }

        public string GetLocalizedString(string key)
        {
            return Localizer.GetLabel(nameof(AppResources), key);
        }

        public void SetCulture(CultureInfo language)
        {
            AppResources.Culture = language;
            Invalidate();
        }

        public void Invalidate()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
