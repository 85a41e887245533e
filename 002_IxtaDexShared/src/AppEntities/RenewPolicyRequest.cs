namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request that renews a policy; pPolSysId is the identifier of the policy to renew.
    /// </summary>
    public class RenewPolicyRequest
    {
        public string pPolSysId { get; set; }
        public string pSessionId { get; set; }
        public string pLang { get; set; }
        public string pUsrId { get; set; }
        public string pLobCode { get; set; }
    }
}
