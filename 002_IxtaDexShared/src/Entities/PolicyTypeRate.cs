namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Sum insured and net premium of a policy type.
    /// </summary>
    public class PolicyTypeRate
    {
        public double TotalSi { set; get; }
        public double NetPremium { set; get; }
    }
}
