using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The country calling code chosen on the login screen, kept for the screens after it.
    /// </summary>
    public static class DdliSelCountryModel
    {
        public static DropDownListItem ddliSelMobileCode { get; set; }
    }
}
