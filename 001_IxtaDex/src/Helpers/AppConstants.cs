namespace IxtaDex.Helpers
{
    public static class AppConstants
    {
        /// <summary>
        /// GET {UrlValidateOtp}/{phone}/{otp}.
        /// </summary>
        public static string UrlValidateOtp => Settings.UrlApi + "/m1/otp/validate";

        /// <summary>
        /// POST form {sPhone, type}.
        /// </summary>
        public static string UrlSendOtp => Settings.UrlApi + "/m1/otp/send";
    }
}
