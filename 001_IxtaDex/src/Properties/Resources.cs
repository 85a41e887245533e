/*
 * Fixed English texts for the OTP login and its dialogs. Each property returns the same literal
 * every time.
 */
namespace IxtaDex.Properties
{
    public static class Resources
    {
        public static string PleaseEnterOTP => "Please enter the OTP.";
        public static string pleasewait => "Please wait...";
        public static string OTPInvalid => "The OTP is not valid.";
        public static string phone_not_exist => "This phone number is not registered.";
        public static string error => "Error";
        public static string Welcome => "Welcome";
        public static string success => "Success";
        public static string FailedToSendOtp => "The OTP could not be sent.";
        public static string failure => "Failure";
    }
}
