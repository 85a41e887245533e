using System;

namespace IxtaDex.Shared.Models
{
    /// <summary>
    /// Result of a payment token request, with the token, its links and its expiry.
    /// </summary>
    public class PaymentTokenResponse
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public string PaymentRequestUrl { get; set; }
        public string PaymentWebHookUrl { get; set; }
        public long PayUid { get; set; }
        public string PaymentToken { get; set; }
        /// <summary>
        /// Null when no expiry is returned.
        /// </summary>
        public DateTime? TokenExpiryDt { get; set; }

    }
}
