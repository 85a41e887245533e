namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Counts returned by the scope-of-cover check of a policy.
    /// </summary>
    public class PolicyScope
    {
        public int ECount { set; get; }
        public int TCount { set; get; }
    }
}
