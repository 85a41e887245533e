using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Barcode issued for a policy with its validity. BarStartTime and BarBolackYn hold the
    /// start and end times of day.
    /// </summary>
    public class MobtBarcode
    {
        public string Barcode { set; get; }
        public string BarType { set; get; }
        public string BarYear { set; get; }
        public string BarAgent { set; get; }
        public string UsrId { set; get; }
        public string DeviceSrlno { set; get; }
        public string CrtTime { set; get; }
        public DateTime? BarStartDt { set; get; }
        public DateTime? BarEndDt { set; get; }
        public TimeSpan? BarStartTime { set; get; }
        public TimeSpan? BarBolackYn { set; get; }
    }
}
