namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One insurance term with its explanation.
    /// </summary>
    public class MobmInsuranceGlossary
    {
        public string MIG_Title { get; set; }
        public string MIG_Description { get; set; }
    }
}
