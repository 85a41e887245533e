/*
 * Holds two shared constant strings, Success and Ok.
 */
namespace IxtaDex
{
    public static class ApplicationConstants
    {
        public const string Success = "1";
        public const string Ok = "OK";
    }
}
