/*
 * Carries owner and driver ID numbers, birth dates and a vehicle serial, all as unchecked strings.
 */
namespace IxtaDex.Shared.Entities
{
    public class InquiryRequest
    {
        public string idNumber { get; set; }
        public string dob { get; set; }
        public string driverId { get; set; }
        public string driverDob { get; set; }
        public string vechicleSerial { get; set; }
    }
}
