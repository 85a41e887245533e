namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Registration or profile update of a user; the Yn fields hold "Y" or "N".
    /// </summary>
    public class UserRegisterationRequest
    {
        public string Name { get; set; }
        public string CivilId { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string WhatsappNotfnYn { get; set; }
        public string IsFingerPrintEnabled { get; set; }
    }
}
