using System.Collections.Generic;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Vehicles or drivers to remove from a policy; the reply gives the number of records
    /// changed.
    /// </summary>
    public class MobtPolCxRx
    {
        public long PolUid { set; get; }
        public string CrtUsr { set; get; }
        public List<string> VehCode { set; get; }
        public List<long> CoreCustId { set; get; }
        public int RECORD_CNT { set; get; }
    }
}
