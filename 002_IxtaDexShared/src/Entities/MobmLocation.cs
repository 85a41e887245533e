/*
 * Represents a service location record and, separately, position data for the device. The
 * Loc-prefixed setters write private fields, and some of those fields also have getters. The Has*
 * flags are recomputed from the current field values on every read, so they change as soon as a
 * relevant setter runs. The Mob-prefixed auto-properties keep their own values, and no Has* flag
 * consults them.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Holds one service location with its working hours. It has the same write-only pattern as
    /// MobmDivision, except for the fields the location pages show, which can be read back.
    /// </summary>
    public class MobmLocation
    {
        private string fbLocActiveYn;
        private string fbLocAddr1;
        private string fbLocAddr1L2;
        private string fbLocAddr2;
        private string fbLocAddr2L2;
        private string fbLocAddr3;
        private string fbLocAddr3L2;
        private string fbLocCode;
        private string fbLocCrBy;
        private Nullable<DateTime> fbLocCrDt;
        /// <summary>
        /// Nullable, so a location with no display order keeps null rather than 0.
        /// </summary>
        private Nullable<double> fbLocDispOrder;
        private string fbLocEmail;
        private string fbLocFax;
        private string fbLocLatitude;
        private string fbLocLongitude;
        private string fbLocMobile1;
        private string fbLocMobile2;
        private string fbLocName;
        private string fbLocNameL2;
        private string fbLocPhone;
        private string fbLocProvider;
        private string fbLocTitle;
        private string fbLocTitleL2;
        private string fbLocTollFree;
        private string fbLocType;
        private string fbLocUpBy;
        private Nullable<DateTime> fbLocUpDt;
        private string fbLocWebsite;
        private string fbLocWorkingTime;
        /// <summary>
        /// These get-only properties are computed from the address, fax and coordinate fields
        /// set below, and are true when the corresponding values are present.
        /// </summary>
        public bool HasLocation => !string.IsNullOrWhiteSpace(fbLocLatitude) && !string.IsNullOrWhiteSpace(fbLocLongitude);
        /// <summary>
        /// The address flags use OR across the plain and L2 fields. Setting only LocAddr1L2 = "x"
        /// makes HasLocAddr1 true even though LocAddr1 still returns null. A value made only of
        /// spaces counts as absent.
        /// </summary>
        public bool HasLocAddr1 => !string.IsNullOrWhiteSpace(fbLocAddr1) || !string.IsNullOrWhiteSpace(fbLocAddr1L2);
        public bool HasLocAddr2 => !string.IsNullOrWhiteSpace(fbLocAddr2) || !string.IsNullOrWhiteSpace(fbLocAddr2L2);
        public bool HasLocAddr3 => !string.IsNullOrWhiteSpace(fbLocAddr3) || !string.IsNullOrWhiteSpace(fbLocAddr3L2);
        /// <summary>
        /// There is no L2 fax field, so only fbLocFax is checked, unlike the address flags.
        /// </summary>
        public bool HasLocFax => !string.IsNullOrWhiteSpace(fbLocFax);
        /// <summary>
        /// True stores "Y" and false stores "N". This setter and LocActiveYn share fbLocActiveYn,
        /// so the later assignment wins.
        /// </summary>
        public bool IsLocActive { set => fbLocActiveYn = value ? "Y" : "N"; }
        public string LocActiveYn { set => fbLocActiveYn = value; }
        public string LocAddr1 { get => fbLocAddr1; set => fbLocAddr1 = value; }
        /// <summary>
        /// The L2 address fields have no getter. They show up only through the matching HasLocAddr
        /// flag.
        /// </summary>
        public string LocAddr1L2 { set => fbLocAddr1L2 = value; }
        public string LocAddr2 { get => fbLocAddr2; set => fbLocAddr2 = value; }
        public string LocAddr2L2 { set => fbLocAddr2L2 = value; }
        public string LocAddr3 { get => fbLocAddr3; set => fbLocAddr3 = value; }
        public string LocAddr3L2 { set => fbLocAddr3L2 = value; }
        public string LocCode { get => fbLocCode; set => fbLocCode = value; }
        public string LocCrBy { set => fbLocCrBy = value; }
        public Nullable<DateTime> LocCrDt { set => fbLocCrDt = value; }
        public Nullable<double> LocDispOrder { set => fbLocDispOrder = value; }
        public string LocEmail { get => fbLocEmail; set => fbLocEmail = value; }
        public string LocFax { get => fbLocFax; set => fbLocFax = value; }
        /// <summary>
        /// HasLocation needs both this value and LocLongitude to be non-blank. For example,
        /// latitude "25.2" with longitude "" gives false.
        /// </summary>
        public string LocLatitude { get => fbLocLatitude; set => fbLocLatitude = value; }
        public string LocLongitude { get => fbLocLongitude; set => fbLocLongitude = value; }
        public string LocMobile1 { set => fbLocMobile1 = value; }
        public string LocMobile2 { set => fbLocMobile2 = value; }
        public string LocName { get => fbLocName; set => fbLocName = value; }
        public string LocNameL2 { set => fbLocNameL2 = value; }
        public string LocPhone { get => fbLocPhone; set => fbLocPhone = value; }
        public string LocProvider { set => fbLocProvider = value; }
        public string LocTitle { get => fbLocTitle; set => fbLocTitle = value; }
        public string LocTitleL2 { set => fbLocTitleL2 = value; }
        public string LocTollFree { set => fbLocTollFree = value; }
        public string LocType { get => fbLocType; set => fbLocType = value; }
        public string LocUpBy { set => fbLocUpBy = value; }
        public Nullable<DateTime> LocUpDt { set => fbLocUpDt = value; }
        public string LocWebsite { set => fbLocWebsite = value; }
        /// <summary>
        /// The working time is a single free-text string, returned exactly as it was set; it is not
        /// parsed into hours.
        /// </summary>
        public string LocWorkingTime { get => fbLocWorkingTime; set => fbLocWorkingTime = value; }
        /// <summary>
        /// Where the device is, from its position and the address found for it.
        /// </summary>
        public string MobAdminArea { get; set; }
        public string MobCountryCode { get; set; }
        public string MobCountryName { get; set; }
        public string MobLocality { get; set; }
        public string MobPostalCode { get; set; }
        public string MobSubLocality { get; set; }
        /// <summary>
        /// MobLatitude and MobLongitude are doubles that default to 0. They are independent of the
        /// string LocLatitude and LocLongitude: assigning one pair never updates the other, and
        /// HasLocation ignores these two.
        /// </summary>
        public double MobLatitude { get; set; }
        public double MobLongitude { get; set; }
    }
}
