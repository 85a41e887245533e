using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Earliest and latest dates allowed by the scope of cover.
    /// </summary>
    public class PolScopeCovDateDis
    {
        public DateTime? MinValue { set; get; }
        public DateTime? MaxValue { set; get; }
    }
}
