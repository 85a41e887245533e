namespace IxtaDex.Shared.Utility
{
    /// <summary>
    /// Expiry state of a policy, parsed by name from the status text the policy list sends.
    /// None is the value left when the text names no state.
    /// </summary>
    public enum PolicyExpirationStatus
    {
        None
    }
}
