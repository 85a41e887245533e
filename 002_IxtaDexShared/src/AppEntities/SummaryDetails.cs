namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One line of a quote summary section, shown as caption and value.
    /// </summary>
    public class SummaryDetails
    {
        public string Caption { get; set; }
        public string Value { get; set; }
    }
}
