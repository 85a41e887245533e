using IxtaDex.Shared.Entities;

namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// The quote a renewal creates, with its vehicle.
    /// </summary>
    public class RenewPolicyResponse
    {
        public MobtPolicy PropMobtPolicy { get; set; }
        public MobtVehicle PropMobtVehicle { get; set; }
    }
}
