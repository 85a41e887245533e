namespace IxtaDex.Shared.AppEntities
{
    /// <summary>
    /// One hospital or clinic of the medical network.
    /// </summary>
    public class MobmHospitalNetwork
    {
        public string HnetName { get; set; }
        public string HnetAddress { get; set; }
        public string HnetPhone { get; set; }
        public string HnetFax { get; set; }
    }
}
