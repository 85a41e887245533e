/*
 * Keeps the motor-policy flow's shared state in static properties, so every step reads and writes
 * the same objects for the whole app run; nothing here resets them. Only SelAgent starts with a
 * value: an Agent whose strings and nullable fields are null and whose flags are false. Every
 * other property stays null until it is set, so readers must check for null. The nested classes
 * are plain data holders for agent, holder, policy, user, agency, vehicle and token details.
 */
using System;
using System.Collections.Generic;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

namespace IxtaDex.Custom
{
    /// <summary>
    /// State the motor policy flow shares between its steps.
    /// </summary>
    public static class CommonVariables
    {
        /// <summary>
        /// The agent the policy is written under; empty (no agent) until one is chosen.
        /// </summary>
        public static Agent SelAgent { get; set; } = new Agent();
        /// <summary>
        /// Null until set, and its PolicyHolder can be null as well, so a reader needs two null
        /// checks.
        /// </summary>
        public static HolderInfo CoreHolderInfo { get; set; }
        /// <summary>
        /// Drop-down item lists for the policy steps; each stays null until it is filled.
        /// </summary>
        public static List<DropDownListItem> CoverCountryList { get; set; }
        public static List<DropDownListItem> Drivers { get; set; }
        public static List<DropDownListItem> Vehicles { get; set; }
        /// <summary>
        /// A list separate from Vehicles; filling one leaves the other unchanged.
        /// </summary>
        public static List<DropDownListItem> CoreVehicles { get; set; }
        /// <summary>
        /// Null until set, so any read of AgtUwExp needs a check first.
        /// </summary>
        public static PolicyInfo MobPolicyInfo { get; set; }
        public static MobtPolicy MobtPolicy { get; set; }
        public static UserInfo MobtUsers { get; set; }
        public static Agency SaudiAgency { get; set; }
        public static SelectedVehicle SelVeh { get; set; }
        /// <summary>
        /// Holds the service token string; null until a token is stored.
        /// </summary>
        public static ServiceToken WebserviceToken { get; set; }

        /// <summary>
        /// Agent record: the bool flags default to false and the nullable numbers and dates to
        /// null, so a new Agent has no code, rates or dates.
        /// </summary>
        public class Agent
        {
            public string AgtCode { get; set; }
            public bool AgtCodeCommYn { get; set; }
            public DateTime? AgtCodeFpcDate { get; set; }
            public string AgtCodePseCode { get; set; }
            public string AgtCodeRptCode { get; set; }
            public string AgtCodeStTyp { get; set; }
            public string AgtCodeTyp { get; set; }
            public double? AgtCommRt { get; set; }
            public double? AgtCommUpfrAmt { get; set; }
            public DateTime? AgtCrtdt { get; set; }
            public string AgtCrtusr { get; set; }
            public string AgtDocAcRefLn { get; set; }
            public string AgtDocCode { get; set; }
            public long? AgtDocLstno { get; set; }
            public bool AgtEndPrcsYn { get; set; }
            public string AgtFldOffCd { get; set; }
            public double? AgtFreelRate { get; set; }
            public double? AgtFwRt { get; set; }
            public string AgtHeadOffCd { get; set; }
            public double? AgtOdRt { get; set; }
            public string AgtPdc { get; set; }
            public double? AgtPdrRt { get; set; }
            public bool AgtRacTmaYn { get; set; }
            public bool AgtRenwlYn { get; set; }
            public string AgtRptCode { get; set; }
            public double? AgtStCommRt { get; set; }
            public string AgtStTyp { get; set; }
            public double? AgtStUpfrAmt { get; set; }
            public DateTime? AgtStopDate { get; set; }
            public double? AgtTpRt { get; set; }
            public string AgtTyp { get; set; }
            public double? AgtUpfrComm { get; set; }
            public bool AgtVatYn { get; set; }
            public double? AgtWaRt { get; set; }
        }

        public class HolderInfo
        {
            public PolicyHolderInfo PolicyHolder { get; set; }
        }

        /// <summary>
        /// Policy holder contact and identity details; each field starts null.
        /// </summary>
        public class PolicyHolderInfo
        {
            public string ClientShortName { get; set; }
            public string ClientName { get; set; }
            public string EnglishFullName { get; set; }
            public string CustomerType { get; set; }
            public string Driverlicence { get; set; }
            public string OwenerIdReg { get; set; }
            public string MobileNo { get; set; }
            public string Email { get; set; }
            /// <summary>
            /// The birth date is held twice, as a DateTime and as a separate Hijri string, and
            /// setting one does not update the other.
            /// </summary>
            public DateTime? BirthDate { get; set; }
            public string BirthDateHijri { get; set; }
            public string CityCode { get; set; }
            public string AddressLine1 { get; set; }
            public string AddressLine2 { get; set; }
            public string AddressLine3 { get; set; }
        }

        /// <summary>
        /// Each of the small classes below holds a single value and starts out null or false.
        /// </summary>
        public class PolicyInfo
        {
            public double? AgtUwExp { get; set; }
        }

        public class UserInfo
        {
            public string UserId { get; set; }
        }

        public class Agency
        {
            public string RefNo { get; set; }
        }

        public class SelectedVehicle
        {
            public bool MobaRacholdr { get; set; }
        }

        public class ServiceToken
        {
            public string Token { get; set; }
        }
    }
}
