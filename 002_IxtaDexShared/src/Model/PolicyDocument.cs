namespace IxtaDex.Shared.Model
{
    /// <summary>
    /// Content of one policy document as Base64 text.
    /// </summary>
    public class PolicyDocument
    {
        public string DocumentBase64 { get; set; }
    }
}
