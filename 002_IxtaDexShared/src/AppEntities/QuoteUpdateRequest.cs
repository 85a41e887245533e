namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request that updates one aspect of a quote, named by Type (for example REFER or
    /// POL_FM_DT).
    /// </summary>
    public class QuoteUpdateRequest
    {
        public string Type { get; set; }
        public string Poluid { get; set; }
    }
}
