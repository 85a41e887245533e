using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Customer the device keeps for a member.
    /// </summary>
    public class MobGeneralClient
    {
        public string CustomerCode { set; get; }
        public string MemId { set; get; }
        public string MemName { set; get; }
        public DateTime LstUpdate { set; get; }
    }
}
