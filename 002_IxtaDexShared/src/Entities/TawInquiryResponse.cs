/*
 * Holds owner and driver identity, names in English and Arabic, and vehicle details, followed by a
 * result code and message, all as strings.
 */
namespace IxtaDex.Shared.Entities
{
    public class TawInquiryResponse
    {
        /// <summary>
        /// These person and vehicle property names match those on Createpolicyrequest, so values
        /// can be copied across field by field. Policy period, inception date, reference number and
        /// mobile number have no counterpart here and must be supplied from elsewhere.
        /// </summary>
        public string idNumber { get; set; }
        public string dob { get; set; }
        public string driverId { get; set; }
        public string driverDob { get; set; }
        public string englishFirstName { get; set; }
        public string englishMiddleName { get; set; }
        public string englishLastName { get; set; }
        public string arabicFirstName { get; set; }
        public string arabicMiddleName { get; set; }
        public string arabicLastName { get; set; }
        public string driverEnglishFirstName { get; set; }
        public string driverEnglishMiddleName { get; set; }
        public string driverEnglishLastName { get; set; }
        public string driverArabicFirstName { get; set; }
        public string driverArabicMiddleName { get; set; }
        public string driverArabicLastName { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vehicleSerialNo { get; set; }
        public string vehicleChassisNo { get; set; }
        public string vehicleYear { get; set; }
        public string vehiclePlateNumber { get; set; }
        public string vehiclePlateFirstLetter { get; set; }
        public string vehiclePlateSecondLetter { get; set; }
        public string vehiclePlateThirdLetter { get; set; }
        /// <summary>
        /// The message property is named resultMsg here but resultMessage on Policyinfo, so code
        /// reading results from both types must use each name.
        /// </summary>
        public string resultCode { get; set; }
        public string resultMsg { get; set; }
    }
}
