/*
 * Holds the reply to a payment token request: a status and message, the payment and web-hook
 * addresses, the payment identifier, the token and its expiry. A second set of lower-case fields
 * holds the payment start reply.
 */
using System;

namespace IxtaDex.Shared.Models
{
    public class PaymentTokenResponse
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public string PaymentRequestUrl { get; set; }
        public string PaymentWebHookUrl { get; set; }
        public long PayUid { get; set; }
        public string PaymentToken { get; set; }
        /// <summary>
        /// Nullable, so a reply with no expiry time leaves it null.
        /// </summary>
        public DateTime? TokenExpiryDt { get; set; }
        /// <summary>
        /// Reply of the payment start service, in its lower-case names. threeDsToken is the address
        /// of the payment page and payUid the payment to confirm.
        /// </summary>
        public string pUid { get; set; }
        public string aKey { get; set; }
        public string threeDsToken { get; set; }
        public string rToken { get; set; }
        public string transactionDetail { get; set; }
        public string livePaymentKey { get; set; }
        public string sToken { get; set; }
        /// <summary>
        /// A string, apart from the long PayUid; C# names are case-sensitive, so message and
        /// Message are also two properties.
        /// </summary>
        public string payUid { get; set; }
        public string amount { get; set; }
        public string totalTransAmount { get; set; }
        public string description { get; set; }
        public string payStatus { get; set; }
        public string usrUid { get; set; }
        public string payMethod { get; set; }
        /// <summary>
        /// A plain bool, so it reads false when not set.
        /// </summary>
        public bool instarecBool { get; set; }
        public string instarecType { get; set; }
        public string payType { get; set; }
        public string apiClient { get; set; }
        public string apiName { get; set; }
        public string apiPass { get; set; }
        public string result { get; set; }
        public string message { get; set; }

    }
}
