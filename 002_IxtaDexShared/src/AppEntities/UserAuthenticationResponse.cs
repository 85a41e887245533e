using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Log-in result: the user and the token for later calls.
    /// </summary>
    public class UserAuthenticationResponse
    {
        public MobmUser User { get; set; }
        public string AuthToken { get; set; }
    }
}
