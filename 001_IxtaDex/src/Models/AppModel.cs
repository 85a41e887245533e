using IxtaDex.Helpers;

namespace IxtaDex.Models
{
    /// <summary>
    /// Where the app starts, read from the stored state each time.
    /// </summary>
    public class AppModel
    {
        /// <summary>
        /// True until the app introduction is marked completed.
        /// </summary>
        public bool IsFirstTimeUser =>
            HelperMethod.GetValue(AppConstant.APP_INTRODUCTION, AppConstant.STORED_STRING) != AppConstant.APP_INTRODUCTION_COMPLETED;

        /// <summary>
        /// A user has logged in on this device.
        /// </summary>
        public bool IsLoggedIn => Settings.UserLoggedYn;

        /// <summary>
        /// A logged-in user whose phone number is known, so an OTP can be sent to it.
        /// </summary>
        public bool IsValidUser => Settings.UserLoggedYn && !string.IsNullOrEmpty(Settings.UserPhoneNumber);
    }
}
