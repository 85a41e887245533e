using System.Collections.Generic;
using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request that saves a quote: the policy, what it insures, the chosen covers, the travellers
    /// and the document images.
    /// </summary>
    public class SaveQuoteRequest
    {
        public MobtPolicy PropMobtPolicy { get; set; }
        public MobtVehicle PropMobtVehicle { get; set; }
        public MobtShipment PropMobtShipment { get; set; }
        public List<MobtPassenger> PropMobtPassenger { get; set; }
        public List<MobtImages> PropMobtImages { get; set; }
        public List<ProdCover> CoverDetails { get; set; }
    }
}
