namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request for the summary of a quote or policy. PolType is Q for a quote, P for a policy
    /// and R for a renewal.
    /// </summary>
    public class QuoteSummaryRequest
    {
        public long Poluid { get; set; }
        public string Language { get; set; }
        public string PollobCode { get; set; }
        public string PolType { get; set; }
    }
}
