using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Models
{
    /// <summary>
    /// A sign-up request kept until the user has chosen whether to sign in with the fingerprint
    /// ("Y") or not.
    /// </summary>
    public class RegistrationObj : ReqRegisterUser
    {
        public string ENABLE_FINGERPRINT_TYPE { get; set; }
    }
}
