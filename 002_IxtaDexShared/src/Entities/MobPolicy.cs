/*
 * Holds one policy of the policy list as a plain value object. The constructor fills every
 * property at once, and each property stays settable afterwards. Next to the policy data it keeps
 * two flags, IsSelected and IsExpanded, that the object only stores, plus an ExpirationStatus
 * value from the Utility namespace.
 */
using System;
using IxtaDex.Shared.Utility;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// One policy of the policy list, as shown to the user, with its expiry state.
    /// </summary>
    public class MobPolicy
    {
        /// <summary>
        /// Assigns each of its thirteen arguments to its property without any checks, so null
        /// strings and default dates are kept as given. Callers must pass the values in this exact
        /// parameter order.
        /// </summary>
        public MobPolicy(DateTime startDate, DateTime endDate, string policyNo, string plan, double premium, string status,
            bool isSelected, PolicyExpirationStatus expirationStatus, string registration, bool isExpanded,
            string vehicleMake, string model, bool tpinExpired)
        {
            StartDate = startDate;
            EndDate = endDate;
            PolicyNo = policyNo;
            Plan = plan;
            Premium = premium;
            Status = status;
            IsSelected = isSelected;
            ExpirationStatus = expirationStatus;
            Registration = registration;
            IsExpanded = isExpanded;
            VehicleMake = vehicleMake;
            Model = model;
            TpinExpired = tpinExpired;
        }

        /// <summary>
        /// StartDate and EndDate are not nullable, so passing default leaves DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime StartDate { set; get; }
        public DateTime EndDate { set; get; }
        public string PolicyNo { set; get; }
        public string Plan { set; get; }
        public double Premium { set; get; }
        /// <summary>
        /// ACTIVE or EXPIRED; empty for a pending policy.
        /// </summary>
        public string Status { set; get; }
        public bool IsSelected { set; get; }
        public PolicyExpirationStatus ExpirationStatus { set; get; }
        public string Registration { set; get; }
        public bool IsExpanded { set; get; }
        public string VehicleMake { set; get; }
        public string Model { set; get; }
        public bool TpinExpired { set; get; }
    }
}
