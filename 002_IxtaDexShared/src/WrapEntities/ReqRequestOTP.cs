namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Request that sends a one-time password by SMS: the number with its country code, the text
    /// the SMS starts with and the message.
    /// </summary>
    public class ReqRequestOTP
    {
        public string ParentMobileNumber { get; set; }
        public string StartSmsWithCountry { get; set; }
        public string OtpMsg { get; set; }
    }
}
