namespace IxtaDex.Models
{
    /// <summary>
    /// A string the page keeps among its resources, such as the token under CommonConstants.KEY_JWT_KEY.
    /// </summary>
    public class StringResource
    {
        public string Value { get; set; }
    }
}
