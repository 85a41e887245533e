namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Log-in request: the ID with the one-time password, or with "Y" in IsFingerPrintEnabled
    /// for a fingerprint log-in.
    /// </summary>
    public class UserAuthenticationRequest
    {
        public string CivilId { get; set; }
        public string LoginId { get; set; }
        public string LoginOtp { get; set; }
        public string IsFingerPrintEnabled { get; set; }
    }
}
