using System;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One traveller of a travel quote. Nationality and relationship hold lookup codes.
    /// </summary>
    public class MobtPassenger
    {
        /// <summary>
        /// Position of the traveller in the quote, starting at 1.
        /// </summary>
        public int PasSrl { get; set; }
        public string PasName { get; set; }
        public string PasGender { get; set; }
        public DateTime? PasDob { get; set; }
        public string PasNationality { get; set; }
        public string PasPassportNo { get; set; }
        public string PasQid { get; set; }
        public string PasRelationship { get; set; }
        /// <summary>
        /// Copy of the traveller's Qatar ID as Base64 text.
        /// </summary>
        public string PasQatarIDFileUpload { get; set; }
        /// <summary>
        /// Risk date returned with a saved quote.
        /// </summary>
        public DateTime? PassRiskDt { get; set; }
    }
}
