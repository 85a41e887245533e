using System;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Login request: the identifying fields and password, with the app version and language.
    /// </summary>
    public class ReqValidateLogin
    {
        public string LoginId { get; set; }
        public string Password { get; set; }
        public string MobileNo { get; set; }
        public string UsrCountryCode { get; set; }
        public string Email { get; set; }
        public string Version { get; set; }
        public string Language { get; set; }
        /// <summary>
        /// Log-in by phone number: the number with its country code, the device type, and 1 in
        /// IsSendWelcomeEmail to have the welcome e-mail sent.
        /// </summary>
        public string PhoneNo { get; set; }
        public string Device { get; set; }
        public int IsSendWelcomeEmail { get; set; }

    }
}
