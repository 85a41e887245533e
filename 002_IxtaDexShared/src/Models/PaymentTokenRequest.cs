/*
 * Carries what a payment token request needs: amount and currency, payer details, reference
 * fields, and the addresses to return to on callback, success or failure.
 */
namespace IxtaDex.Shared.Models
{
    public class PaymentTokenRequest
    {
        /// <summary>
        /// Callback, success and failure addresses are kept as plain strings, with no checks here.
        /// </summary>
        public string CallbackUrl { get; set; }
        public string UserId { get; set; }
        public string CurrCode { get; set; }
        /// <summary>
        /// Nullable like PaidAmt and RefSrl, so these amounts can be left unset instead of sent as
        /// zero.
        /// </summary>
        public double? CurrRate { get; set; }
        public string FailureUrl { get; set; }
        public string Language { get; set; }
        public string Module { get; set; }
        public double? PaidAmt { get; set; }
        public string PayeeAddress { get; set; }
        public string PayeeCity { get; set; }
        public string PayeeContactNo { get; set; }
        public string PayeeCountry { get; set; }
        public string PayeeEmail { get; set; }
        public string PayeeFirstName { get; set; }
        public string PayeeIpAddress { get; set; }
        public string PayeeLastName { get; set; }
        public string PayeeState { get; set; }
        public string PayeeZipCode { get; set; }
        public string RedirectYn { get; set; }
        public string RefNo { get; set; }
        public double? RefSrl { get; set; }
        public string RefText { get; set; }
        public long? RefUid { get; set; }
        public string SubModule { get; set; }
        public string SuccessUrl { get; set; }
        /// <summary>
        /// Nullable; when left null the request gives no expiry in days.
        /// </summary>
        public int? TokenExpiryDay { get; set; }
        public string PgtFlex01 { get; set; }
        public string PgtFlex02 { get; set; }
        public string PgtFlex03 { get; set; }
        public string PgtFlex04 { get; set; }
        public string PgtTerminalId { get; set; }

    }
}
