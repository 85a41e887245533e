/*
 * Texts for a search: error title, progress label, and prompts for a missing class of use or
 * registration number.
 */
namespace IxtaDex.MobResources
{
    public static class General
    {
        public static string Search_Errors => "Search error";
        public static string Executing => "Searching...";
        public static string Search_Error_NoClassofUse => "Please select the class of use.";
        public static string Search_Error_NoMainRegNumber => "Please enter the registration number.";
    }
}
