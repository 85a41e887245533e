/*
 * Outer wrapper that nests the created policy's details under policyInfo.
 */
namespace IxtaDex.Shared.Entities
{
    public class TawCreatePolicyResponse
    {
        public Policyinfo policyInfo { get; set; }
    }
}
