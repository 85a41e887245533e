/*
 * Holds the outcome of policy creation: policy identifiers, start and expiry dates, a document
 * link, the payment amount, an itemised price breakdown, and a result code with its message. Every
 * property is a string except priceDetails.
 */
namespace IxtaDex.Shared.Entities
{
    public class Policyinfo
    {
        public string policyPeriod { get; set; }
        public string idNumber { get; set; }
        public string referenceNumber { get; set; }
        public string languageCode { get; set; }
        public string policyNumber { get; set; }
        public string policyInceptionDate { get; set; }
        public string policyExpiryDate { get; set; }
        public string policyDocPrintingLink { get; set; }
        public string paymentAmount { get; set; }
        public Pricedetails priceDetails { get; set; }
        public string resultCode { get; set; }
        public string resultMessage { get; set; }
    }
}
