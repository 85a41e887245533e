namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Token of the outside service, sent with the policy.
    /// </summary>
    public class MobtServiceToken
    {
        public string Token { set; get; }
    }
}
