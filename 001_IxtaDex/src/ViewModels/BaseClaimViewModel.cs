namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The claim screens' shared state: PageLoaded is set when the menu opens them.
    /// </summary>
    public partial class BaseClaimViewModel : BaseViewModel
    {
        public static bool PageLoaded { get; set; }
    }
}
