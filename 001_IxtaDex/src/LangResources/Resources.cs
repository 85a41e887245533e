/*
 * Holds the message shown when a document has expired.
 */
namespace IxtaDex.LangResources
{
    public static class Resources
    {
        public static string DocumentExpired => "This document has expired. Please contact";
    }
}
