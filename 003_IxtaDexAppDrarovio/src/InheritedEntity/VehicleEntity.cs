using IxtaDex.Shared.Entities;
using IxtaDex.Shared.AppEntities;
using System.Linq;

namespace IxtaDex.App.Drarovio.InheritedEntity
{
    /// <summary>
    /// The vehicle the motor screens edit; it is sent to the server as its MobtVehicle base.
    /// </summary>
    public class VehicleEntity : MobtVehicle
    {
        public VehicleEntity()
        {
        }

        /// <summary>
        /// Copies every readable and writable property of the given vehicle, so an edited or
        /// renewed quote starts from the stored values.
        /// </summary>
        public VehicleEntity(MobtVehicle vehicle)
        {
            if (vehicle == null)
                return;

            foreach (var property in typeof(MobtVehicle).GetProperties()
                         .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                property.SetValue(this, property.GetValue(vehicle, null), null);
            }
        }
    }
}
