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
        /// <summary>
        /// Token and account of a log-in by phone number.
        /// </summary>
        public string AccessToken { get; set; }
        public ParentDetails ParentDetails { get; set; }
    }
}
