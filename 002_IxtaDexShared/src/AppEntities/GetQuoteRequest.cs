using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Request for a quote: the policy with the vehicle or the vessel it insures.
    /// </summary>
    public class GetQuoteRequest
    {
        public MobtPolicy PropMobtPolicy { get; set; }
        public MobtVehicle PropMobtVehicle { get; set; }
        public MobtShipment PropMobtShipment { get; set; }
    }
}
