using System.Collections.Generic;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One section of a quote summary: its heading and its caption and value lines.
    /// </summary>
    public class QuoteSummaryResponse
    {
        public string SectionName { get; set; }
        public List<SummaryDetails> Summary { get; set; }
    }
}
