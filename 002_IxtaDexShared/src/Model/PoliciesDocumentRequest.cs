namespace IxtaDex.Shared.Model
{
    /// <summary>
    /// Request for the list of documents of a policy.
    /// </summary>
    public class PoliciesDocumentRequest
    {
        public long PolicyNumber { get; set; }
    }
}
