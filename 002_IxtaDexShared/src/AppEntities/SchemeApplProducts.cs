using System.Collections.Generic;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One product of the scheme that a quote offers, with its covers.
    /// </summary>
    public class SchemeApplProducts
    {
        public string ProductCode { get; set; }
        public string ProductDesc { get; set; }
        /// <summary>
        /// Null when the product has no deductible.
        /// </summary>
        public string ProdDeductable { get; set; }
        public List<ProdCover> CoverDetails { get; set; }
    }
}
