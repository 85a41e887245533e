namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The endorsement screens' shared state: PageLoaded is set when the menu opens them.
    /// </summary>
    public partial class BaseLifeEndorsmentViewModel : BaseViewModel
    {
        public static bool PageLoaded { get; set; }
    }
}
