namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request for a one-time password that lets a guest open a quote or renewal; Type is QUOTE
    /// or RENEW and Refuid the quote or policy identifier.
    /// </summary>
    public class RetrieveOtpRequest
    {
        public string Refuid { get; set; }
        public string Type { get; set; }
    }
}
