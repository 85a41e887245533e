using System.Collections.Generic;

namespace IxtaDex.Shared.Entities.MobClasses
{
    /// <summary>
    /// What the policy search by plate found, as the results page shows it.
    /// </summary>
    public class SearchPolicyModel
    {
        public SearchPolicyModel(List<MobtPolicy> policies)
        {
            Policies = policies ?? new List<MobtPolicy>();
        }

        public List<MobtPolicy> Policies { get; }

        public bool NoPolicies => Policies.Count == 0;
    }
}
