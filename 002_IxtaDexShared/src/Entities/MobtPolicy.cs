using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Motor policy record sent for one step of the policy flow.
    /// </summary>
    public class MobtPolicy
    {
    }
}
