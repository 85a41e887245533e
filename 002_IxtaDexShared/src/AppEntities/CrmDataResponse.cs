namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// Customer record held for an ID. The dates are text in day/month/year order, and
    /// AssrCivilIdblockYN is "1" when the ID is blocked.
    /// </summary>
    public class CrmDataResponse
    {
        public string AssrCivilIdblockYN { get; set; }
        public string AssrName { get; set; }
        public string AssrEmail { get; set; }
        public string AssrMobile { get; set; }
        public string AssrAddr1 { get; set; }
        public string AssrPobox { get; set; }
        public string AssrOccupation { get; set; }
        public string AssrDateOfBirth { get; set; }
        public string AssrQidExpdt { get; set; }
    }
}
