using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Details of a registered driver with the Base64 images of both sides of the ID.
    /// </summary>
    public class DriverResponse
    {
        public string ClientNo { set; get; }
        public DateTime? BirthDate { set; get; }
        public string FrontIdImage { set; get; }
        public string BackIdImage { set; get; }
    }
}
