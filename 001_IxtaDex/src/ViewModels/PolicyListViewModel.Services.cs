namespace IxtaDex.ViewModels
{
    public partial class PolicyListViewModel
    {
        /// <summary>
        /// The policy calls the list makes.
        /// </summary>
        IxtaDex.Services.PolicyService Services { get; } = new IxtaDex.Services.PolicyService();
    }
}
