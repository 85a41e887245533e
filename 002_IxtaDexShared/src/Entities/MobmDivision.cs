/*
 * Holds a single division record: names, three address lines each with an L2 counterpart, contact
 * numbers, audit users and dates, license dates and coordinates. Every property is set-only and
 * writes a private field, so data flows into an instance but no member of this class hands it
 * back. The active flag has two setters that share one field.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    public class MobmDivision
    {
        /// <summary>
        /// Stores the active state as text. Both DivnActiveYn and IsDivnActive write to this field,
        /// so whichever is assigned later replaces the earlier value.
        /// </summary>
        private string fbDivnActiveYn;
        private string fbDivnAddr1;
        private string fbDivnAddr1L2;
        private string fbDivnAddr2;
        private string fbDivnAddr2L2;
        private string fbDivnAddr3;
        private string fbDivnAddr3L2;
        private string fbDivnCode;
        private string fbDivnCompCode;
        private string fbDivnCrBy;
        /// <summary>
        /// These dates are nullable, so a record with no created, updated, issue or expiry date
        /// keeps null rather than DateTime.MinValue.
        /// </summary>
        private Nullable<DateTime> fbDivnCrDt;
        private string fbDivnCrNo;
        private string fbDivnEmail;
        private string fbDivnFax;
        private string fbDivnIncharge;
        private string fbDivnInchargeL2;
        private Nullable<DateTime> fbDivnLicenseExpDt;
        private Nullable<DateTime> fbDivnLicenseIssDt;
        private string fbDivnMobile;
        private string fbDivnName;
        private string fbDivnNameL2;
        private string fbDivnPhone;
        private string fbDivnRemarks;
        private string fbDivnShortName;
        private string fbDivnShortNameL2;
        private string fbDivnUpBy;
        private Nullable<DateTime> fbDivnUpDt;
        private string fbDivnLongitude;
        private string fbDivnLatitude;
        /// <summary>
        /// Each setter copies its value straight into the field with no trimming or validation, so
        /// null and empty strings are stored as given.
        /// </summary>
        public string DivnActiveYn { set => fbDivnActiveYn = value; }
        public string DivnAddr1 { set => fbDivnAddr1 = value; }
        public string DivnAddr1L2 { set => fbDivnAddr1L2 = value; }
        public string DivnAddr2 { set => fbDivnAddr2 = value; }
        public string DivnAddr2L2 { set => fbDivnAddr2L2 = value; }
        public string DivnAddr3 { set => fbDivnAddr3 = value; }
        public string DivnAddr3L2 { set => fbDivnAddr3L2 = value; }
        public string DivnCode { set => fbDivnCode = value; }
        public string DivnCompCode { set => fbDivnCompCode = value; }
        public string DivnCrBy { set => fbDivnCrBy = value; }
        public Nullable<DateTime> DivnCrDt { set => fbDivnCrDt = value; }
        public string DivnCrNo { set => fbDivnCrNo = value; }
        public string DivnEmail { set => fbDivnEmail = value; }
        public string DivnFax { set => fbDivnFax = value; }
        public string DivnIncharge { set => fbDivnIncharge = value; }
        public string DivnInchargeL2 { set => fbDivnInchargeL2 = value; }
        public Nullable<DateTime> DivnLicenseExpDt { set => fbDivnLicenseExpDt = value; }
        public Nullable<DateTime> DivnLicenseIssDt { set => fbDivnLicenseIssDt = value; }
        public string DivnMobile { set => fbDivnMobile = value; }
        public string DivnName { set => fbDivnName = value; }
        public string DivnNameL2 { set => fbDivnNameL2 = value; }
        public string DivnPhone { set => fbDivnPhone = value; }
        public string DivnRemarks { set => fbDivnRemarks = value; }
        public string DivnShortName { set => fbDivnShortName = value; }
        public string DivnShortNameL2 { set => fbDivnShortNameL2 = value; }
        public string DivnUpBy { set => fbDivnUpBy = value; }
        public Nullable<DateTime> DivnUpDt { set => fbDivnUpDt = value; }
        /// <summary>
        /// Maps the bool to a one-letter code: true stores "Y" and false stores "N". Setting
        /// IsDivnActive = true and then DivnActiveYn = "N" leaves "N", because both write to
        /// fbDivnActiveYn.
        /// </summary>
        public bool IsDivnActive { set => fbDivnActiveYn = value ? "Y" : "N"; }
        /// <summary>
        /// Coordinates are kept as strings exactly as assigned, with no numeric parsing or range
        /// check.
        /// </summary>
        public string DivnLongitude { set => fbDivnLongitude = value; }
        public string DivnLatitude { set => fbDivnLatitude = value; }
    }
}
