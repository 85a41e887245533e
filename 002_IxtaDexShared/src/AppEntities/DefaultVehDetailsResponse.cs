namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Default details of a vehicle make and model, as lookup codes.
    /// </summary>
    public class DefaultVehDetailsResponse
    {
        public string VehBodyType { get; set; }
        public string VehNoPassenger { get; set; }
        public string VehCylinder { get; set; }
        public string VehPlateType { get; set; }
    }
}
