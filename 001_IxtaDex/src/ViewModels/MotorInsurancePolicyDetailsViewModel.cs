using IxtaDex.Models;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.ViewModels
{
    /// <summary>
    /// The details page of one motor policy, given by the list it was tapped in.
    /// </summary>
    public partial class MotorInsurancePolicyDetailsViewModel : BaseViewModel
    {
        MobPolicy policy;

        public MobPolicy Policy { get => policy; set => SetProperty(ref policy, value); }

        public MotorInsurancePolicyDetailsViewModel()
        {
        }

        /// <summary>
        /// Shows the policy.
        /// </summary>
        public void InitWithPolicy(MobPolicy policy)
        {
            Policy = policy;
        }
    }
}
