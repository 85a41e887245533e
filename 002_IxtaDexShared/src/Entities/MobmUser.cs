using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One record carries login details, session context, policy identifiers and profile details,
    /// so most fields are null in any single use.
    /// </summary>
    public class MobmUser
    {
        public string LoginId { set; get; }
        public string Password { set; get; }
        /// <summary>
        /// Password and ClearPassword are independent; nothing here derives one from the other.
        /// </summary>
        public string ClearPassword { set; get; }
        public string LoginMode { set; get; }
        /// <summary>
        /// Nullable, so null (not sent) is distinct from false.
        /// </summary>
        public bool? IsRememberMe { set; get; }
        public string Company { set; get; }
        public string Captcha { set; get; }
        public string Division { set; get; }
        public string Department { set; get; }
        public string ApplicationId { set; get; }
        public string IpAddress { set; get; }
        public string BrowserInfo { set; get; }
        public string SessionId { set; get; }
        public string MachineId { set; get; }
        public string Language { set; get; }
        public string Module { set; get; }
        public string EntryType { set; get; }
        public string AuthToken { set; get; }
        public string PolUid { set; get; }
        public string EndtSrl { set; get; }
        public string PolNo { set; get; }
        public string LobCode { set; get; }
        public string UsrName { set; get; }
        public string UsrCountryCode { set; get; }
        public string UsrMobileNo { set; get; }
        public string UsrEmail { set; get; }
        public string UsrCivilId { set; get; }
        /// <summary>
        /// The photo exists as raw bytes here and as the string UsrFileByte; the two are not
        /// synchronised.
        /// </summary>
        public byte[] UsrPhoto { set; get; }
        public string UsrVerifiedYn { set; get; }
        public string UsrFileByte { set; get; }
        public string UserImgType { set; get; }
        public string UsrFilePath { set; get; }
        public string UsrNationality { set; get; }
        public string UsrGender { set; get; }
        /// <summary>
        /// Set separately from UsrMobileNo; no conversion happens here.
        /// </summary>
        public string UsrMobileNoEn { set; get; }
        public string NotificationFlag { set; get; }
        /// <summary>
        /// The user as the log-in and profile services send it; UserId holds the civil ID.
        /// </summary>
        public string UserId { set; get; }
        public string UserName { set; get; }
        public string UserEmail { set; get; }
        public string UserMobile { set; get; }
        public string WhatsappNotfnYn { set; get; }
        /// <summary>
        /// Registration form fields; ConPersonEmail is the contact e-mail given at sign-up.
        /// </summary>
        public string FirstName { set; get; }
        public string LastName { set; get; }
        public string Email { set; get; }
        public string ConPersonEmail { set; get; }
        public string Nationality { set; get; }
        public string DateOfBirth { set; get; }
        public string GenderId { set; get; }
        public string Mob_Num { set; get; }
        /// <summary>
        /// Reply of the OTP log-in: the mobile number the OTP goes to, the error text (empty on
        /// success) and 1 when a second factor is required.
        /// </summary>
        public string Stkmno { set; get; }
        public string Stkeerror { set; get; }
        public int Intis2fauseryn { set; get; }
    }
}
