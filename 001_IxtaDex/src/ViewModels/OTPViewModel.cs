using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The number a one-time password was sent to, and which screen asked for it ("Login" for
    /// the quick login).
    /// </summary>
    public partial class OTPViewModel : BaseViewModel
    {
        public static string MobileNo { get; set; }
        public static DropDownListItem MobileCode { get; set; }
        public static string CountryName { get; set; }
        public static string IsModalFrom { get; set; }
    }
}
