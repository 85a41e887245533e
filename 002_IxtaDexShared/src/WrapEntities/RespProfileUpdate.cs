/*
 * Response wrapper returning the user record after a profile update.
 */
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    public class RespProfileUpdate
    {
        public MobmUser MobUser { get; set; }
    }
}
