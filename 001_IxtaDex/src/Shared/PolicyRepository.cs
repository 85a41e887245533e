using System.Collections.Generic;
using System.Threading.Tasks;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.Repository
{
    public static class PolicyRepository
    {
        /// <summary>
        /// The policies whose vehicle matches the fields set on the vehicle (fields left unset
        /// are no criteria); none when the search fails.
        /// </summary>
        public static async Task<List<MobtPolicy>> Filter(MobtVehicle vehicle)
        {
            List<MobtPolicy> policies = await ApiHttp.PostJsonAsync<List<MobtPolicy>, MobtVehicle>("/api/Policy/Search", vehicle);
            return policies ?? new List<MobtPolicy>();
        }
    }
}
