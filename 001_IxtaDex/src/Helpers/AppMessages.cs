/*
 * Holds the text shown when a mobile number fails validation.
 */
namespace IxtaDex.Helpers
{
    public static class AppMessages
    {
        public const string REG_INVALID_MOBILE = "Please enter a valid mobile number.";
    }
}
