namespace IxtaDex.Shared.Models
{
    /// <summary>
    /// One search condition sent in a list request: the name of the filter and its value.
    /// </summary>
    public class SearchFilterItems
    {
        public string SearchKey { get; set; }
        public string SearchValue { get; set; }
    }
}
