namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One cover of a product offered with a quote. CvrFlag tells how the cover is offered
    /// (BC, DC, IC and IB included, OC optional, CC hidden); the app sets the selection and
    /// visibility fields.
    /// </summary>
    public class ProdCover
    {
        public string CvrProdCode { get; set; }
        public string CvrCode { get; set; }
        public string CvrDesc { get; set; }
        public string CvrDisplayText { get; set; }
        public string CvrFlag { get; set; }
        /// <summary>
        /// Premium of the cover in the policy currency.
        /// </summary>
        public double CvrPremFc { get; set; }
        /// <summary>
        /// "Y" marks the cover that makes its product the highlighted one.
        /// </summary>
        public string CvrProdHighlight { get; set; }
        /// <summary>
        /// "Y" or "N" as sent to the server; SelectedYn is the same choice as a bool for the
        /// check box.
        /// </summary>
        public string CvrSelectedYn { get; set; }
        public bool SelectedYn { get; set; }
        public bool CvrIsEnabled { get; set; }
        public bool CvrIsVisble { get; set; }
    }
}
