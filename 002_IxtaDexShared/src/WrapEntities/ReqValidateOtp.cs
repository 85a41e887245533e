/*
 * Carries the Otp code to check, with the phone number, its country code, message type and
 * language.
 */
namespace IxtaDex.Shared.WrapEntities
{
    public class ReqValidateOtp
    {
        public string PhoneNumber { get; set; }
        public string UsrCountryCode { get; set; }
        public string Otp { get; set; }
        public string MsgType { get; set; }
        public string Language { get; set; }
    }
}
