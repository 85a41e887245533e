using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Settings the device keeps for one member of one company.
    /// </summary>
    public class MobmSetting
    {
        public string CompCode { set; get; }
        public string MemID { set; get; }
        public string Language { set; get; }
        public string FontFamily { set; get; }
        public string Culture { set; get; }
        public bool PasswordSave { set; get; }
        public bool IsFingerPrint { set; get; }
        public DateTime LstUpdate { set; get; }
    }
}
