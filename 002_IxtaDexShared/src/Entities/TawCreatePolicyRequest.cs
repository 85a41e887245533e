/*
 * Outer wrapper that nests the policy creation fields under createPolicyRequest.
 */
namespace IxtaDex.Shared.Entities
{
    public class TawCreatePolicyRequest
    {
        public Createpolicyrequest createPolicyRequest { get; set; }
    }
}
