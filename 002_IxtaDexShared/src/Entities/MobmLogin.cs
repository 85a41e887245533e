using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Log-in the device keeps for one member of one company. GUID is member and company joined
    /// by an underscore.
    /// </summary>
    public class MobmLogin
    {
        public string CompCode { set; get; }
        public string MemID { set; get; }
        public string MemName { set; get; }
        public string UserId { set; get; }
        public string Password { set; get; }
        public bool PasswordSave { set; get; }
        public string LstActivity { set; get; }
        public string GUID { set; get; }
        public DateTime LstUpdate { set; get; }
    }
}
