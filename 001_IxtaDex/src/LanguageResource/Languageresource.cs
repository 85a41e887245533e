/*
 * Holds fixed English texts for choosing a nationality, driver add, update and delete messages,
 * and yes, no and OK buttons; GetResourceValue reads one by key.
 */
using System.Collections.Generic;

namespace IxtaDex.LanguageResource
{
    public static class Languageresource
    {
        static readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["AssrNationality_Ph_Lbl_Txt"] = "Select nationality",
            ["MobileApp_AndrItemsClickEvtTxt1"] = "Do you want to delete this driver?",
            ["MobileApp_AndrItemsClickEvtTxt2"] = "The driver could not be added.",
            ["MobileApp_AndrItemsClickEvtTxt3"] = "The driver could not be updated.",
            ["MobileApp_AndrItemsClickEvtTxt4"] = "The driver could not be deleted.",
            ["Ok"] = "OK",
            ["Yes"] = "Yes",
            ["No"] = "No"
        };

        /// <summary>
        /// The text for key; the key itself when there is none.
        /// </summary>
        public static string GetResourceValue(string key)
        {
            // Unknown keys come back unchanged, and a null key returns null before the lookup,
            // which would throw on null.
            return key != null && texts.TryGetValue(key, out string text) ? text : key;
        }
    }
}
