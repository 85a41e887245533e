using System.Collections.Generic;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Details of a registered vehicle with its images.
    /// </summary>
    public class VehicleResponse
    {
        public string OwnVehCd { set; get; }
        public string VehChassisNo { set; get; }
        public string VehEngNo { set; get; }
        public List<MobtVehImage> ListMobtVehImage { set; get; }
    }
}
