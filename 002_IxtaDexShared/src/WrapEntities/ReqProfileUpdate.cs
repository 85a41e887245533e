using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Carries the whole user record to be updated, not just the changed fields.
    /// </summary>
    public class ReqProfileUpdate
    {
        public MobmUser MobUser { get; set; }
        /// <summary>
        /// Single changes sent without the user record: the member, a new photo (its path and
        /// its Base64 bytes) or the gender.
        /// </summary>
        public string CustomerCode { get; set; }
        public string MemID { get; set; }
        public string ImgSource { get; set; }
        public string ImgByte { get; set; }
        public string Gender { get; set; }
    }
}
