namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Vessel details of a pleasure boat quote. Type, usage, build year, hull, engine type and
    /// horse power hold codes from the lookup lists.
    /// </summary>
    public class MobtShipment
    {
        /// <summary>
        /// Identifier the server gives the vessel when it returns a quote.
        /// </summary>
        public long? ShipUid { get; set; }
        public string ShipVesName { get; set; }
        public string ShipRegistrationNo { get; set; }
        public string ShipVesType { get; set; }
        public string ShipVesUsage { get; set; }
        public string ShipVesYearBuilt { get; set; }
        public string ShipPassengerCapacity { get; set; }
        public string ShipMaterialofHull { get; set; }
        public string ShipVesselLength { get; set; }
        public string ShipVesselBreadth { get; set; }
        public string ShipEngineType { get; set; }
        public string ShipEngineHorsePower { get; set; }
    }
}
