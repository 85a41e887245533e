using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Login result: the user's details and the token for later calls.
    /// </summary>
    public class RespValidateLogin
    {
        public MobmUser UserDetails { get; set; }
        public string AuthToken { get; set; }
    }
}
