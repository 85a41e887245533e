using IxtaDex.Helpers;

namespace IxtaDex
{
    public static class GlobalVariable
    {
        /// <summary>
        /// POST {PolicyNumber}: the documents of a policy.
        /// </summary>
        public static string PolicyDocumentAPI => Settings.UrlApi + "/Api/Doc/List";
    }
}
