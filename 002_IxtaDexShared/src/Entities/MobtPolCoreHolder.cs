/*
 * Plain holder of the policy holder's details, which MobtPolicy carries in PolCoreHolder. Every
 * field is optional, and strings and BirthDate stay null unless set.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Policy holder as recorded in the core system, sent with the policy.
    /// </summary>
    public class MobtPolCoreHolder
    {
        public string ClientShortName { set; get; }
        public string ClientName { set; get; }
        public string EnglishFullName { set; get; }
        public string Driverlicence { set; get; }
        public string OwenerIdReg { set; get; }
        public string MobileNo { set; get; }
        public string Email { set; get; }
        /// <summary>
        /// BirthDate and BirthDateHijri are separate fields that nothing here keeps in step, so
        /// each must be set on its own.
        /// </summary>
        public DateTime? BirthDate { set; get; }
        public string BirthDateHijri { set; get; }
        public string CityCode { set; get; }
        public string CustomerType { set; get; }
        public string AddressLine1 { set; get; }
        public string AddressLine2 { set; get; }
        public string AddressLine3 { set; get; }
    }
}
