/*
 * Response wrapper holding the payment token reply from the service.
 */
using IxtaDex.Shared.Models;

namespace IxtaDex.Shared.WrapEntities
{
    public class RespPaymentProcess
    {
        public PaymentTokenResponse PaymentTokenResponse { get; set; }
    }
}
