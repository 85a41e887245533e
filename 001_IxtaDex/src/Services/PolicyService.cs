using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxtaDex.Services
{
    /// <summary>
    /// The policy list's call.
    /// </summary>
    public class PolicyService
    {
        /// <summary>
        /// The policies held under the id; Successful is false when they could not be had.
        /// </summary>
        public async Task<PolicyFetchResponse> FetchPolicyAsync(string id)
        {
            PolicyFetchResponse response = await ApiHttp.GetJsonAsync<PolicyFetchResponse>("/api/Policy/Fetch/" + Uri.EscapeDataString(id ?? string.Empty));
            return response ?? new PolicyFetchResponse { Successful = false, Data = new List<PolicyFetchItem>() };
        }
    }

    public class PolicyFetchResponse
    {
        public bool Successful { get; set; }
        public List<PolicyFetchItem> Data { get; set; }
    }

    /// <summary>
    /// One policy as the policy list shows it. Status is "ACTIVE" or "EXPIRED" (empty while
    /// pending); PolicyExpiryStatus names a PolicyExpirationStatus value.
    /// </summary>
    public class PolicyFetchItem
    {
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string PolicyNo { get; set; }
        public string Plan { get; set; }
        public double Premium { get; set; }
        public string Status { get; set; }
        public string PolicyExpiryStatus { get; set; }
        public string Registration { get; set; }
        public string VehicleMake { get; set; }
        public string Model { get; set; }
        public bool TpinExpired { get; set; }
    }
}
