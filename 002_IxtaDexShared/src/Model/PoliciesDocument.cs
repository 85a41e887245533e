namespace IxtaDex.Shared.Model
{
    /// <summary>
    /// One document of a policy. An empty DocumentType marks an expired document.
    /// </summary>
    public class PoliciesDocument
    {
        public long? DocumentId { get; set; }
        public string DocumentType { get; set; }
    }
}
