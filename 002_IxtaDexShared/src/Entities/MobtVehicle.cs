namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Vehicle record. Make, model, body, year, cylinders, plate type, colour, doors, engine
    /// capacity and bank hold lookup codes; the Id and plate fields hold the values of the plate
    /// search and the vehicle form.
    /// </summary>
    public class MobtVehicle
    {
        /// <summary>
        /// Identifier the server gives the vehicle when it returns a quote.
        /// </summary>
        public long? Vehuid { set; get; }
        public string VehMake { set; get; }
        public string VehModel { set; get; }
        public string VehBodyType { set; get; }
        public string VehManfYear { set; get; }
        public string VehNoOfCylinder { set; get; }
        public string VehPlateType { set; get; }
        public string VehNoofPassenger { set; get; }
        public double? VehValue { set; get; }
        public string VehChasisNo { set; get; }
        public string VehPlateNo { set; get; }
        public string VehColor { set; get; }
        public string VehNoDoors { set; get; }
        public string VehEngineCapacity { set; get; }
        public string VehMortageBank { set; get; }
        public string OwnerId { set; get; }
        public string VehRegNo { set; get; }
        public string VehPolicyClassId { set; get; }
        public string VehNationalityId { set; get; }
        public string VehClassOfUseId { set; get; }
        public string VehPlate1 { set; get; }
        public string VehPlate2 { set; get; }
        public string VehPlate3 { set; get; }
        public string VehPlate10 { set; get; }
        public string VehPlate11 { set; get; }
        public string VehPlate12 { set; get; }
        public string VehPlate21 { set; get; }
        public string VehPlate22 { set; get; }
        public string VehCustomPlate1 { set; get; }
        public string VehCustomPlate2 { set; get; }
        public string VehCustomPlate3 { set; get; }
        /// <summary>
        /// "-1" stands for no selection in the Id and PlateRef fields.
        /// </summary>
        public string NationalityId { set; get; }
        public string ColourId { set; get; }
        public string MaidYearId { set; get; }
        public string ModelId { set; get; }
        public string VehTypeId { set; get; }
        public string ClassOfUseId { set; get; }
        public string PlateRef1 { set; get; }
        public string PlateRef2 { set; get; }
        public string PlateRef3 { set; get; }
        public string PlateRef10 { set; get; }
        public string PlateRef12 { set; get; }
        public string PlateRef20 { set; get; }
        public string PlateRef22 { set; get; }
    }
}
