/*
 * Carries a whole policy as one flat set of settable properties, followed by the records that
 * travel with it. The fields are grouped into insured person, premium, motor, travel, home,
 * domestic worker and agent fields. Nothing here validates or links the fields, so which ones are
 * filled depends on the line of business and the step being sent. Reference fields start as null
 * on a new instance, including the lists PolCov and MobtPolImage. Clone gives a shallow copy for
 * callers that want to change the plain values of a policy separately.
 */
using System;
using System.Collections.Generic;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Motor policy record sent for one step of the policy flow. It also carries the quote
    /// fields of the travel, home, pleasure boat and domestic worker lines.
    /// </summary>
    public class MobtPolicy
    {
        /// <summary>
        /// Identifier of the policy; 0 until the server has given one.
        /// </summary>
        public long PolUid { set; get; }
        public string PolQuotNo { set; get; }
        /// <summary>
        /// Free text naming the step; the class accepts any value and does not order the steps.
        /// </summary>
        public string PolStep { set; get; }
        /// <summary>
        /// An int, while PolLobCode, PolSchemeCode and the other codes here are strings.
        /// </summary>
        public int PolCompCode { set; get; }
        public string PolLobCode { set; get; }
        public string PolSchemeCode { set; get; }
        public string PolDeptCode { set; get; }
        public string PolProdCode { set; get; }
        public string PolSessionId { set; get; }
        /// <summary>
        /// "R" marks a quote created by a renewal.
        /// </summary>
        public string PolRenewYn { set; get; }
        /// <summary>
        /// Null until a date is set; the class does not check that PolFmDt comes before PolToDt.
        /// </summary>
        public DateTime? PolIssDt { set; get; }
        public DateTime? PolFmDt { set; get; }
        public DateTime? PolToDt { set; get; }
        /// <summary>
        /// Cover period of the motor flow; PolFmDt and PolToDt hold the period of the other
        /// products.
        /// </summary>
        public DateTime? PolPolFmDt { set; get; }
        /// <summary>
        /// Likewise, there is no check that this end date follows PolPolFmDt.
        /// </summary>
        public DateTime? PolPolToDt { set; get; }
        public string PolPeriod { set; get; }
        public string PolPeriodPtype { set; get; }
        public string PolPeriodPdscp { set; get; }
        public string PolPolType { set; get; }
        public string PolTypCrcd { set; get; }
        public string PolTypCrcdPtype { set; get; }
        public string PolTypCrcdPdscp { set; get; }
        public double? PolTypCrcdSi { set; get; }
        public string PolCovCntry { set; get; }
        /// <summary>
        /// A bool despite its Yn suffix, unlike string flags such as PolRenewYn and
        /// PolJewlerryCoverYn, which carry text.
        /// </summary>
        public bool PolCommitYn { set; get; }
        public int PolClmsYrs { set; get; }

        // Insured person
        public string PolAssrCivilId { set; get; }
        public string PolAssrName { set; get; }
        public string PolAssrMobile { set; get; }
        public string PolAssrEmail { set; get; }
        /// <summary>
        /// Starts with a lower-case letter, as does polAssrRemarks; code that binds to properties
        /// by exact name must use this spelling.
        /// </summary>
        public string polAssrAddr1 { set; get; }
        public string PolAssrPobox { set; get; }
        public string PolAssrNation { set; get; }
        public string PolAssrProffesion { set; get; }
        public string polAssrRemarks { set; get; }
        public DateTime? PolAssrDob { set; get; }
        public DateTime? PolAssrQidExpdt { set; get; }
        public DateTime? PolOwnerDob { set; get; }

        // Premium and sums insured
        public double PolNetFcPrem { set; get; }
        public double PolNetLcPrem { set; get; }
        public double PolNetPremFcVat { set; get; }
        public double PolNetPremLcVat { set; get; }
        public double Polsurplus { set; get; }
        public double? PolPaidAmt { set; get; }
        public double PolLcSi1 { set; get; }
        public double PolInsuredValue { set; get; }
        public double PolContentsValue { set; get; }
        public double PolJewlerryInsuredValue { set; get; }

        // Vehicle, driver and owner of the motor flow
        public double? PolVehValue { set; get; }
        public int? PolVehModY { set; get; }
        /// <summary>
        /// Each Dscp property holds text next to its code property. The class does not keep the
        /// pair in step, so changing the code leaves the old text in place.
        /// </summary>
        public string PolVehPlateType { set; get; }
        public string PolVehPlateTypeDscp { set; get; }
        public string PolVehPlateSerial { set; get; }
        public string PolVehNationDscp { set; get; }
        public string PolOwnVehCd { set; get; }
        public string PolOwnVehCdDscp { set; get; }
        public string PolDrvId { set; get; }
        public string PolDrvIdDscp { set; get; }

        // Travel
        /// <summary>
        /// Travel period as a number of days, in text.
        /// </summary>
        public string PolicyPeriodTrvl { set; get; }
        /// <summary>
        /// A plain count; this class does not compare it with any list of travellers.
        /// </summary>
        public int PolNoTravellers { set; get; }
        public string PolTravelZone { set; get; }
        public string PolDestinations { set; get; }
        public string PolTrvSportsActivityYn { set; get; }

        // Home
        public string PolMaterialsContents { set; get; }
        public string PolJewlerryCoverYn { set; get; }
        public string PolBuilddingType { set; get; }
        public string PolZone { set; get; }
        public string PollLocation { set; get; }
        public string PolBankName { set; get; }
        public string PolStreetNo { set; get; }
        public string PolBuildingNo { set; get; }
        public string PolFlatName { set; get; }
        public string PolRiskDescription { set; get; }

        // Domestic worker
        public string PolWorkerType { set; get; }
        public string PolWorkersName { set; get; }
        public string PolWorkersID { set; get; }
        public DateTime? PolWorkerDateofBirth { set; get; }
        public string PolWorkersPassportNo { set; get; }
        public string PolWorkersMobileNo { set; get; }
        public string PolWorkersResidingAddress { set; get; }
        public string PolWorkersVisaNo { set; get; }

        // Parameters of the motor flow
        public bool PolEmvSrceYn { set; get; }
        public bool PolIlluReqYn { set; get; }
        public bool PolRwaReqYn { set; get; }
        public bool PolRactmaYn { set; get; }
        public bool PolRsaPrdYn { set; get; }
        public string PolSaudiPostPromoCode { set; get; }
        /// <summary>
        /// Both stay null unless a location is set, whereas a 0 would be a real coordinate.
        /// </summary>
        public double? PolGpsLocLatt { set; get; }
        public double? PolGpsLocLong { set; get; }
        public string PolGpsLocDesc { set; get; }
        public string UserId { set; get; }
        public string UpdUserId { set; get; }

        // Agent
        public double? AgtUwExp { set; get; }
        public string PolAgtCode { set; get; }
        public bool? PolAgtCodeCommYn { set; get; }
        public DateTime? PolAgtCodeFpcDate { set; get; }
        public string PolAgtCodePseCode { set; get; }
        public string PolAgtCodeRptCode { set; get; }
        public string PolAgtCodeStTyp { set; get; }
        public string PolAgtCodeTyp { set; get; }
        public double? PolAgtCommRt { set; get; }
        public double? PolAgtCommUpfrAmt { set; get; }
        public DateTime? PolAgtCrtdt { set; get; }
        public string PolAgtCrtusr { set; get; }
        public string PolAgtDocAcRefLn { set; get; }
        public string PolAgtDocCode { set; get; }
        public long? PolAgtDocLstno { set; get; }
        public bool? PolAgtEndPrcsYn { set; get; }
        public string PolAgtFldOffCd { set; get; }
        public double? PolAgtFreelRate { set; get; }
        public double? PolAgtFwRt { set; get; }
        public string PolAgtHeadOffCd { set; get; }
        public double? PolAgtOdRt { set; get; }
        public string PolAgtPdc { set; get; }
        public double? PolAgtPdrRt { set; get; }
        public bool? PolAgtRenwlYn { set; get; }
        public string PolAgtRptCode { set; get; }
        public double? PolAgtStCommRt { set; get; }
        public string PolAgtStTyp { set; get; }
        public double? PolAgtStUpfrAmt { set; get; }
        public DateTime? PolAgtStopDate { set; get; }
        public double? PolAgtTpRt { set; get; }
        public string PolAgtTyp { set; get; }
        public double? PolAgtUpfrComm { set; get; }
        public bool? PolAgtVatYn { set; get; }
        public double? PolAgtWaRt { set; get; }

        // Records that travel with the policy
        public MobtPolCoreHolder PolCoreHolder { set; get; }
        public MobtBarcode MobtBarcode { set; get; }
        public MobtServiceToken MobtServiceToken { set; get; }
        public List<MobtPolCvg> PolCov { set; get; }
        public List<MobtPolImage> MobtPolImage { set; get; }

        /// <summary>
        /// Copies the values of this policy into a new one. The copy shares the records above
        /// (holder, barcode, token, covers and images) with this policy.
        /// </summary>
        public MobtPolicy Clone()
        {
            // MemberwiseClone copies every field shallowly, so value fields such as PolUid and the
            // premiums become independent. Changing an item in PolCov or MobtPolImage, or a field
            // of PolCoreHolder, through the copy also changes this policy. Assigning a new list or
            // object to a property of the copy leaves this policy untouched.
            return (MobtPolicy)MemberwiseClone();
        }
    }
}
