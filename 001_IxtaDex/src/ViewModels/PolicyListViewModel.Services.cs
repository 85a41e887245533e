using System.Threading.Tasks;
using IxtaDex.Shared.Entities;
using IxtaDex.Views.Insurance.MotorInsurance;

namespace IxtaDex.ViewModels
{
    public partial class PolicyListViewModel
    {
        /// <summary>
        /// The policy calls the list makes.
        /// </summary>
        IxtaDex.Services.PolicyService Services { get; } = new IxtaDex.Services.PolicyService();

        /// <summary>
        /// Loads the three lists again (the list page does it each time it shows).
        /// </summary>
        internal Task RefreshAsync(MobtVehicle vehicle)
        {
            return this.FetchPolicyListAsync(vehicle);
        }

        /// <summary>
        /// Pushes the details page of the policy on the navigation of the page the list is on.
        /// </summary>
        Task OpenDetailsAsync(MobPolicy policy)
        {
            var page = new MotorInsurancePolicyDetailsPage();
            ((MotorInsurancePolicyDetailsViewModel)page.BindingContext).InitWithPolicy(policy);
            return this.Navigation.PushAsync(page);
        }
    }
}
