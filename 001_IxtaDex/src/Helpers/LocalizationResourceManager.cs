/*
 * Holds two fixed text tables, general and home-page, each wrapped in an instance whose indexer
 * reads a key and falls back to the key itself.
 */
using System.Collections.Generic;

namespace IxtaDex.Helpers
{
    /// <summary>
    /// Named sets of texts read by key; a key without a text reads as itself.
    /// </summary>
    public class LocalizationResourceManager
    {
        readonly Dictionary<string, string> texts;

        /// <summary>
        /// Private, so the two static tables are the only instances.
        /// </summary>
        LocalizationResourceManager(Dictionary<string, string> texts)
        {
            this.texts = texts;
        }

        /// <summary>
        /// A null key returns null without touching the dictionary, whose lookup would throw on
        /// null.
        /// </summary>
        public string this[string key] => key != null && texts.TryGetValue(key, out string text) ? text : key;

        public static LocalizationResourceManager GeneralResources { get; } = new LocalizationResourceManager(new Dictionary<string, string>
        {
            ["App.Title"] = "IxtaDex",
            ["Ok.Text"] = "OK"
        });

        public static LocalizationResourceManager HomePageViewModelResources { get; } = new LocalizationResourceManager(new Dictionary<string, string>
        {
            ["WaitingForDataLoad.Text"] = "The insurance details are still loading. Please try again in a moment."
        });
    }
}
