/*
 * Holds one document by serial number, as Base64 content or a URL.
 */
namespace IxtaDex.Shared.Entities
{
    public class DocumentList
    {
        public int SrlNo { get; set; }
        public string Base64 { get; set; }
        public string Url { get; set; }

    }
}
