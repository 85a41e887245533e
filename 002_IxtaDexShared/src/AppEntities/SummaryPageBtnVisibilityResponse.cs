namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Which actions the summary page of a quote offers.
    /// </summary>
    public class SummaryPageBtnVisibilityResponse
    {
        public bool IsVisiblePaymentBtn { get; set; }
        public bool IsVisibleEditBtn { get; set; }
        public bool IsVisibleSubmitBtn { get; set; }
    }
}
