using System;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One quote, policy or renewal in a list. PolProdCode holds the line of business.
    /// </summary>
    public class MobtPolicyListItem
    {
        public long PolUid { get; set; }
        public string PolNo { get; set; }
        public string PolAssrName { get; set; }
        public string PolProdCode { get; set; }
        public string PolProdDesc { get; set; }
        public DateTime? PolFmDt { get; set; }
        public DateTime? PolToDt { get; set; }
        public string PolFlex01 { get; set; }
    }
}
