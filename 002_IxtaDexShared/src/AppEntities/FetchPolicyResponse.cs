using System.Collections.Generic;
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// A saved quote or policy with what it insures and its travellers.
    /// </summary>
    public class FetchPolicyResponse
    {
        public MobtPolicy PropMobtPolicy { get; set; }
        public MobtVehicle PropMobtVehicle { get; set; }
        public MobtShipment PropMobtShipment { get; set; }
        public List<MobtPassenger> PropMobtPassenger { get; set; }
    }
}
