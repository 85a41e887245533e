/*
 * Holds the data for a policy creation request: policy period and start date, a reference number,
 * owner and driver identity, a mobile number, names in English and Arabic, and vehicle details.
 * Every property is a plain string with no parsing or checks, so dates, years and numbers keep
 * whatever text the caller sets. Any property left unset stays null.
 */
namespace IxtaDex.Shared.Entities
{
    public class Createpolicyrequest
    {
        public string policyPeriod { get; set; }
        public string policyInceptionDate { get; set; }
        public string referenceNumber { get; set; }
        public string idNumber { get; set; }
        public string dob { get; set; }
        public string driverId { get; set; }
        public string driverDob { get; set; }
        public string mobilenumber { get; set; }
        public string englishFirstName { get; set; }
        public string englishMiddleName { get; set; }
        public string englishLastName { get; set; }
        public string arabicFirstName { get; set; }
        public string arabicMiddleName { get; set; }
        public string arabicLastName { get; set; }
        /// <summary>
        /// The driver name fields mirror the owner name fields above but are separate values, and
        /// nothing here copies one set into the other.
        /// </summary>
        public string driverEnglishFirstName { get; set; }
        public string driverEnglishMiddleName { get; set; }
        public string driverEnglishLastName { get; set; }
        public string driverArabicFirstName { get; set; }
        public string driverArabicMiddleName { get; set; }
        public string driverArabicLastName { get; set; }
        public string vehicleSerialNo { get; set; }
        public string vehicleMake { get; set; }
        public string vehicleModel { get; set; }
        public string vehicleChassisNo { get; set; }
        public string vehicleYear { get; set; }
        public string vehiclePlateNumber { get; set; }
        public string vehiclePlateFirstLetter { get; set; }
        public string vehiclePlateSecondLetter { get; set; }
        public string vehiclePlateThirdLetter { get; set; }
    }
}
