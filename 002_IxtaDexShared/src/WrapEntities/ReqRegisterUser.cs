using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Carries the full user record for creating a new account.
    /// </summary>
    public class ReqRegisterUser
    {

        public MobmUser MobUser { get; set; }
    }
}
