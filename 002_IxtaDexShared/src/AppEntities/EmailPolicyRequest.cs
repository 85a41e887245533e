namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request that sends the documents of a quote or policy to the customer.
    /// </summary>
    public class EmailPolicyRequest
    {
        public string EmailId { get; set; }
        public string MobNo { get; set; }
        public string MsgType { get; set; }
        public string Poluid { get; set; }
        public string SmcUid { get; set; }
        public string UserID { get; set; }
        public string LobCode { get; set; }
        public string Language { get; set; }
    }
}
