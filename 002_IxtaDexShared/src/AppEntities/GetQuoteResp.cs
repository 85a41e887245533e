using System.Collections.Generic;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Reply to a quote request: the quote number, the identifiers given to the policy and to the
    /// vehicle or vessel, and the products on offer.
    /// </summary>
    public class GetQuoteResp
    {
        public string QuotNo { get; set; }
        public long Poluid { get; set; }
        public long? Vehuid { get; set; }
        public IEnumerable<SchemeApplProducts> SchProducts { get; set; }
    }
}
