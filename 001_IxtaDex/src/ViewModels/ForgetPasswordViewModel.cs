using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// What the login screen hands to the forgot-password (e-mail) screen.
    /// </summary>
    public partial class ForgetPasswordViewModel : BaseViewModel
    {
        public static string MobileNo { get; set; }
        public static string Password { get; set; }
        public static bool IsRememberMe { get; set; }
        public static string RememberMeImg { get; set; }
        public static string CountryName { get; set; }
        public static DropDownListItem MobileCode { get; set; }
    }
}
