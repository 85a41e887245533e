/*
 * Holds one notification record as plain auto-properties with no logic, so nothing here keeps
 * related fields consistent or fills the nullable dates.
 */
using System;

namespace IxtaDex.Shared.Entities
{
    public class MobmNotification
    {
        public string NfActiveYn { set; get; }
        public string NfCrBy { set; get; }
        public DateTime? NfCrDt { set; get; }
        public string NfDesc { set; get; }
        public string NfDescL2 { set; get; }
        public DateTime? NfEffFmDt { set; get; }
        public DateTime? NfEffToDt { set; get; }
        public string NfReadYn { set; get; }
        public string NfType { set; get; }
        public long NfUid { set; get; }
        public string NfUpBy { set; get; }
        public DateTime? NfUpDt { set; get; }
        public string NfUsrId { set; get; }
        /// <summary>
        /// These bools are stored apart from NfActiveYn and NfReadYn, and setting one never changes
        /// the other.
        /// </summary>
        public bool IsNfActive { set; get; }
        public bool IsNfRead { set; get; }
        public double Duration { set; get; }
        public string DurationType { set; get; }
    }
}
