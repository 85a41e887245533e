/*
 * Asks for a password reset by phone number and country code.
 */
namespace IxtaDex.Shared.WrapEntities
{
    public class ForgotPasswordReq
    {
        public string CountryCode { get; set; }
        public string PhoneNo { get; set; }
    }
}
