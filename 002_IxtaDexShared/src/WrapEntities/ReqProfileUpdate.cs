using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Carries the whole user record to be updated, not just the changed fields.
    /// </summary>
    public class ReqProfileUpdate
    {
        public MobmUser MobUser { get; set; }
    }
}
