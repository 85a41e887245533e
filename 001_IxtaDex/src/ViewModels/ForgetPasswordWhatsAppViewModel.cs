namespace IxtaDex.ViewModels
{
    /// <summary>
    /// What the login screen hands to the forgot-password (WhatsApp) screen.
    /// </summary>
    public partial class ForgetPasswordWhatsAppViewModel : BaseViewModel
    {
        public static string CountryCodeWithMobileNo { get; set; }
        public static string MobileNo { get; set; }
    }
}
