using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.WrapEntities
{
    /// <summary>
    /// Carries the full user record for creating a new account.
    /// </summary>
    public class ReqRegisterUser
    {

        public MobmUser MobUser { get; set; }
        /// <summary>
        /// The sign-up form sent field by field. OwnerCountryCode and PhoneCountryCode are the
        /// country of the user and of the phone number.
        /// </summary>
        public string MobileNo { get; set; }
        public string OwnerCountryCode { get; set; }
        public string PhoneCountryCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string Nationality { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
