/*
 * Fixed English prompts, progress texts and OTP message texts for the login screens. Each static
 * property returns the same literal every time, and no other language is offered.
 */
namespace IxtaDex.Resx
{
    public static class IxtaDexResources
    {
        public static string on_process => "Processing...";
        public static string checking_please_wait => "Checking, please wait...";
        public static string enter_your_mobile_no => "Please enter your mobile number.";
        public static string enter_your_password => "Please enter your password.";
        public static string select_your_country_code => "Please select your country code.";

        /// <summary>
        /// Text the OTP message starts with.
        /// </summary>
        public static string SMS_BEGINS_WITH => "IxtaDex:";
        public static string OTP_MSG => "is your one-time password.";
        public static string Use_OTP_To_Login_Message => "Use the one-time password sent to your mobile number to log in.";
    }
}
