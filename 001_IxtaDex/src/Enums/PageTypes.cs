namespace IxtaDex.Enums
{
    /// <summary>
    /// Page types a vehicle page is opened with.
    /// </summary>
    public static class PageTypes
    {
        public const string AddVehicle = "AddVehicle";
        public const string EditVehicle = "EditVehicle";
    }
}
