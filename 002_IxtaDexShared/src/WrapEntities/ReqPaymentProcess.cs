using IxtaDex.Shared.Models;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Wraps the payment token request so it travels as one named property.
    /// </summary>
    public class ReqPaymentProcess
    {
        public PaymentTokenRequest PaymentTokenRequest { get; set; }
    }
}
