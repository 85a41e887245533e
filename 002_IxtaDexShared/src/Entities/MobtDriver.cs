/*
 * Holds one driver record as plain auto-properties with no constructor or logic, so callers fill
 * and check every field. Nullable dates stay null until set, while the double UsrdrSrlNo defaults
 * to 0.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    public class MobtDriver
    {
        public string UsrdrCountryCode { set; get; }
        public string UsrdrCrBy { set; get; }
        public DateTime? UsrdrCrDt { set; get; }
        public string UsrdrDfltYn { set; get; }
        public string UsrdrEmail { set; get; }
        public DateTime? UsrdrIdExpDt { set; get; }
        public string UsrdrIdNationality { set; get; }
        public string UsrdrIdNo { set; get; }
        public string UsrdrIdType { set; get; }
        public string UsrdrMobile { set; get; }
        public string UsrdrName { set; get; }
        public string UsrdrNationality { set; get; }
        public double UsrdrSrlNo { set; get; }
        public string UsrdrUpBy { set; get; }
        public DateTime? UsrdrUpDt { set; get; }
        public string UsrdrUsrId { set; get; }
        public string UsrdrGender { set; get; }
        /// <summary>
        /// This bool is separate from UsrdrDfltYn, and neither is derived from the other.
        /// </summary>
        public bool IsUsrdrDflt { set; get; }
        public string Language { set; get; }
        public string UserId { set; get; }
        public string PageMode { set; get; }
        /// <summary>
        /// Nationality is its own field beside UsrdrNationality and UsrdrIdNationality, and nothing
        /// here copies between them.
        /// </summary>
        public string Nationality { set; get; }
    }
}
