/*
 * Maps fixed keys to the texts of the vehicle-deletion dialog; GetByKey returns the key unchanged
 * when it has no entry.
 */
using System.Collections.Generic;

namespace IxtaDex.Heleper
{
    public static class Translator
    {
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["MessageLbl"] = "Message",
            ["MessageLbl2"] = "The vehicle has been deleted.",
            ["DeleteVehicleLbl2"] = "Do you want to delete this vehicle?",
            ["ConfirmLbl"] = "Confirm",
            ["CancelLbl"] = "Cancel"
        };

        /// <summary>
        /// The text for key; the key itself when there is none.
        /// </summary>
        public static string GetByKey(string key)
        {
            // The null check comes first because TryGetValue throws on a null key, so a null key
            // is returned as is.
            return key != null && texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
