namespace IxtaDex.Helpers
{
    public static class AppConstant
    {
        /// <summary>
        /// Storage type passed to HelperMethod.SetValue/GetValue for text values.
        /// </summary>
        public const string STORED_STRING = "STORED_STRING";

        public const string AUTHTOKEN = "AUTHTOKEN";
        public const string PUSHEVENTENABLE = "PUSHEVENTENABLE";
        public const string FINGERPRINT_PASSWORD = "FINGERPRINT_PASSWORD";
        public const string LAST_SYNC_TIME = "LAST_SYNC_TIME";
        public const string APP_INTRODUCTION = "APP_INTRODUCTION";
        public const string APP_INTRODUCTION_COMPLETED = "COMPLETED";
        public const string MEMBER_INFO = "MEMBER_INFO";

        /// <summary>
        /// The answer of HelperMethod.ValidatePhoneNumber for a number that is not valid.
        /// </summary>
        public const string INVALID_MOBILE_NO = "INVALID_MOBILE_NO";

        public const string ResetPasswordReqMessage = "A link to reset your password will be sent to your registered e-mail address.";

        public static int IS_REFRESH_PAGE_LIST = 0;
    }
}
