namespace IxtaDex.Models
{
    /// <summary>
    /// An insurance entity the app works with and the host of its services.
    /// </summary>
    public class EntityInformation
    {
        public string EntityName { get; set; }
        public string InsuranceHost { get; set; }
    }
}
