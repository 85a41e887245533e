namespace IxtaDex.Helpers
{
    public static class CommonConstants
    {
        /// <summary>
        /// The two OTP channels a user can choose at sign-up.
        /// </summary>
        public const string SMS = "SMS";
        public const string EMAIL = "EMAIL";

        public const string ERROR = "Error";
        public const string SUCCESS = "Success";
        public const string OK = "OK";
        public const string DEFAULT_ERROR_MESSAGE = "Something went wrong. Please try again.";

        /// <summary>
        /// Command parameters telling which password field's eye was tapped.
        /// </summary>
        public const string PASSWORD = "PASSWORD";
        public const string CONFIRM_PASSWORD = "CONFIRM_PASSWORD";

        /// <summary>
        /// Settings.IosId holds IOS_ID on an iOS device.
        /// </summary>
        public const string IOS_ID = "IOS";
        public const string DEVICE_ANDROID = "Android";
        public const string DEVICE_IOS = "iOS";

        /// <summary>
        /// Key of the page resource that holds the JWT.
        /// </summary>
        public const string KEY_JWT_KEY = "JWT_KEY";
    }
}
