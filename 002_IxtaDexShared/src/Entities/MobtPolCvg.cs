namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One cover of a policy with its sum insured.
    /// </summary>
    public class MobtPolCvg
    {
        public string CovCode { set; get; }
        public double? CovSi { set; get; }
    }
}
