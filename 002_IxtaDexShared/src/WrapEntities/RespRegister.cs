/*
 * Response wrapper returning the user record after registration.
 */
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    public class RespRegister
    {
        public MobmUser MobUser { get; set; }

    }
}
