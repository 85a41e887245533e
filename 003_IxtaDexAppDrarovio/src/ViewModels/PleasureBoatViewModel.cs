/*
 * Runs a four-step pleasure-boat quote wizard whose pages all bind this one view model, so every
 * step reads and writes the same policy and shipment objects. The constructor blocks until seven
 * dropdown lists are loaded, then seeds the policy with zero premiums, a one-year term and the
 * session user's details. Step 1 prefills the insured from a CRM lookup, validates the vessel
 * choices, posts GetQuote and builds the product and cover list for step 2. Step 2 keeps the
 * single checked product's covers and preselects nationality and profession, step 3 validates the
 * insured's details, and step 4 validates the vessel details, posts SaveQuoteDetails and opens the
 * summary page. The steps depend on running in order: step 4 needs the PolUid from step 1 and the
 * CoverDetails chosen in step 2.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using IxtaDex.App.Drarovio.CustomClasses;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class PleasureBoatViewModel : BaseProductViewModel
    {

        /// <summary>
        /// Filled from the NATIONALITY list and left null when that request fails; the property
        /// getter turns null into an empty list.
        /// </summary>
        private List<DropDownListItem> lstNationality;
        private DropDownListItem selectedNationality;
        /// <summary>
        /// Policy record shared by every step and page; created in the constructor and reassigned
        /// from the quote request object after a successful GetQuote.
        /// </summary>
        private MobtPolicy policyInfo;
        private MobtShipment shipmentInfo;
        #region..Properties Start..
        /// <summary>
        /// The getter gives null when no policy exists. The setter stores the start date and
        /// derives the end date as 12 months later minus one day, so a start on the 15th gives an
        /// end on the 14th of the same month a year on. A null value must not be set while a policy
        /// exists, because .Value is read. It also raises CustPolToDt.
        /// </summary>
        public DateTime? PolFmDt
        {
            get { return PolicyInfo == null ? null : PolicyInfo.PolFmDt; }
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolFmDt = value;
                    PolToDt = PolFmDt.Value.AddMonths(12).AddDays(-1);
                }
                OnPropertyChanged("PolFmDt");
                OnPropertyChanged("CustPolToDt");
            }
        }
        /// <summary>
        /// Stored on the policy; with no policy the setter only raises the notification.
        /// </summary>
        public DateTime? PolToDt
        {

            get { return PolicyInfo == null ? null : PolicyInfo.PolToDt; }
            set
            {
                if (policyInfo != null) policyInfo.PolToDt = value;
                OnPropertyChanged("PolToDt");
            }

        }
        /// <summary>
        /// Returns a new empty list when the field is null, so bindings and the FirstOrDefault
        /// lookup in step 2 never see null.
        /// </summary>
        public List<DropDownListItem> LstNationality { get { return lstNationality != null ? lstNationality : new List<DropDownListItem>(); } set { lstNationality = value; } }
        /// <summary>
        /// Raises a change event so the picker shows the value step 2 preselects.
        /// </summary>
        public DropDownListItem SelectedNationality
        {
            get
            {
                return selectedNationality;
            }
            set
            {
                selectedNationality = value;
                OnPropertyChanged("SelectedNationality");
            }
        }
        /// <summary>
        /// Any non-empty value lets step 3 pass without the VehImg2 image.
        /// </summary>
        public string EditmodeYn { get; set; }
        public DateTime? MinDate { get; set; }
        public ICommand CmdStep1 { get; protected set; }
        public ICommand CmdStep2 { get; protected set; }
        public ICommand CmdStep3 { get; protected set; }
        public ICommand CmdStep4 { get; protected set; }
        public ICommand CmdPlanExpand { get; protected set; }
        /// <summary>
        /// Set by step 2 to the checked product's covers; step 4 builds a List from it, and that
        /// constructor does not accept null, so step 2 must run first.
        /// </summary>
        public ObservableCollection<ProdCover> CoverDetails { get; set; }
        public MobtShipment ShipmentInfo { get { return shipmentInfo; } set { shipmentInfo = value; } }
        public MobtPolicy PolicyInfo { get { return policyInfo; } set { policyInfo = value; } }

        /// <summary>
        /// Filled by LoadDropdownAsync, each one null when its request fails; the public getters
        /// below return empty lists in that case.
        /// </summary>
        private List<DropDownListItem> lstVesselType;
        private List<DropDownListItem> lstVesselUsage;
        private List<DropDownListItem> lstVesYearBuilt;
        private List<DropDownListItem> lstEngineType;
        private List<DropDownListItem> lstEngineHorsepower;

        private DropDownListItem selectedVesselType;
        private DropDownListItem selectedVesselUsage;
        private DropDownListItem selectedVesYearBuilt;
        private DropDownListItem selectedEngineType;
        private DropDownListItem slectedEngineHorsepower;
        private List<DropDownListItem> lstProffesion;
        private DropDownListItem selectedProffesion;

        public List<DropDownListItem> LstVesselType { get { return lstVesselType != null ? lstVesselType : new List<DropDownListItem>(); } set { lstVesselType = value; } }
        public List<DropDownListItem> LstVesselUsage { get { return lstVesselUsage != null ? lstVesselUsage : new List<DropDownListItem>(); } set { lstVesselUsage = value; } }
        public List<DropDownListItem> LstVesYearBuilt { get { return lstVesYearBuilt != null ? lstVesYearBuilt : new List<DropDownListItem>(); } set { lstVesYearBuilt = value; } }
        public List<DropDownListItem> LstEngineType { get { return lstEngineType != null ? lstEngineType : new List<DropDownListItem>(); } set { lstEngineType = value; } }
        public List<DropDownListItem> LstEngineHorsepower { get { return lstEngineHorsepower != null ? lstEngineHorsepower : new List<DropDownListItem>(); } set { lstEngineHorsepower = value; } }
        /// <summary>
        /// These five setters raise no change notification, unlike SelectedNationality and
        /// SelectedProffesion.
        /// </summary>
        public DropDownListItem SelectedVesselType { get { return selectedVesselType; } set { selectedVesselType = value; } }
        public DropDownListItem SelectedVesselUsage { get { return selectedVesselUsage; } set { selectedVesselUsage = value; } }
        public DropDownListItem SelectedVesYearBuilt { get { return selectedVesYearBuilt; } set { selectedVesYearBuilt = value; } }
        public DropDownListItem SelectedEngineType { get { return selectedEngineType; } set { selectedEngineType = value; } }
        public DropDownListItem SelectedEngineHorsepower { get { return slectedEngineHorsepower; } set { slectedEngineHorsepower = value; } }
        /// <summary>
        /// Set from the GetQuote reply only when it carries a non-empty quote number.
        /// </summary>
        public string QuoteNumber { get; set; }
        /// <summary>
        /// The registration card photo step 4 binds.
        /// </summary>
        public string VehImg1 { get; set; }
        /// <summary>
        /// Backing store for VehImg2. Step 3 requires it unless EditmodeYn is set, and its message
        /// key names a Qatar ID upload.
        /// </summary>
        public string vehImg2 { get; set; }
        public string VehImg2
        {
            get { return vehImg2; }
            set { vehImg2 = value; }
        }

        public List<DropDownListItem> LstProffesion { get { return lstProffesion != null ? lstProffesion : new List<DropDownListItem>(); } set { lstProffesion = value; } }
        /// <summary>
        /// Starts as an empty item from the constructor, so the step 3 null check passes and the
        /// empty-code check is the one that rejects it; step 2 may replace it with a matched item
        /// or null.
        /// </summary>
        public DropDownListItem SelectedProffesion { get { return selectedProffesion; } set { selectedProffesion = value; OnPropertyChanged("SelectedProffesion"); } }
        /// <summary>
        /// With no policy the getter returns default(DateTime), which is DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime? PolAssrQidExpdt
        {
            get { return policyInfo == null ? new DateTime { } : policyInfo.PolAssrQidExpdt; }
            set
            {
                if (policyInfo != null) policyInfo.PolAssrQidExpdt = value;
                OnPropertyChanged("PolAssrQidExpdt");
            }
        }

        /// <summary>
        /// Eighteen years before construction time.
        /// </summary>
        public DateTime? DobMaxDate { get; set; }

        public DateTime? PolAssrDob
        {
            // Same pattern as PolAssrQidExpdt: default(DateTime) when no policy exists, otherwise
            // the policy's value, which may be null.
            get { return policyInfo == null ? new DateTime { } : policyInfo.PolAssrDob; }
            set
            {
                if (policyInfo != null) policyInfo.PolAssrDob = value;
                OnPropertyChanged("PolAssrDob");
            }
        }

        /// <summary>
        /// One day after construction time.
        /// </summary>
        public DateTime? QatarIDMinDate { get; set; }
        #endregion..Properties end

        /// <summary>
        /// Fields are written directly, not through the properties, so no change events fire here;
        /// the end date is one year minus a day, which matches the PolFmDt setter's rule.
        /// </summary>
        public PleasureBoatViewModel()
        {

            // Runs the load on a thread-pool thread and blocks construction until all seven
            // requests finish; an exception from the load surfaces here wrapped in an
            // AggregateException.
            Task.Run(async () => { await LoadDropdownAsync(); }).Wait();
            policyInfo = new MobtPolicy();
            shipmentInfo = new MobtShipment();
            policyInfo.PolNetFcPrem = 0;
            policyInfo.PolNetLcPrem = 0;
            policyInfo.PolNetPremFcVat = 0;
            policyInfo.PolNetPremLcVat = 0;
            policyInfo.PolIssDt = DateTime.Now;
            policyInfo.PolFmDt = DateTime.Now;
            policyInfo.PolToDt = DateTime.Now.AddYears(1).AddDays(-1);
            // Copies the logged-in session's identity into the insured fields; step 1 only
            // overwrites name, email, mobile and address from CRM when Session.UserId is empty.
            policyInfo.PolAssrCivilId = Session.UserId;
            policyInfo.PolAssrMobile = Session.MobileNo;
            policyInfo.PolAssrName = Session.UserName;
            policyInfo.PolAssrEmail = Session.EmailAddress;
            DobMaxDate = DateTime.Now.AddYears(-18);
            QatarIDMinDate = DateTime.Now.AddDays(1);
            SelectedProffesion = new DropDownListItem();
            MinDate = DateTime.Now;
            // Each command runs its async step handler; the step pages bind these.
            CmdStep1 = new Command(async () => { await OnStep1_ClickAsync(); });
            CmdStep2 = new Command(async () => { await OnStep2_ClickAsync(); });
            CmdStep3 = new Command(async () => { await OnStep3_ClickAsync(); });
            CmdStep4 = new Command(async () => { await OnStep4_ClickAsync(); });
        }

        /// <summary>
        /// Starts all seven GETs at once and waits for them together. The array order fixes the
        /// result indices 0 to 6 used below, so adding or moving a request means renumbering them.
        /// If any request throws, WhenAll rethrows and no list is assigned.
        /// </summary>
        private async Task LoadDropdownAsync()
        {
            var tasks = new[]
            {
                _httpClient.GetAsync("/api/General/GetDropdownList/VESSEL_TYPE_MOB"),
                _httpClient.GetAsync("/api/General/GetDropdownList/MOT_USAG_MOB"),
                _httpClient.GetAsync("/api/General/GetDropdownList/MFG_YEAR"),
                _httpClient.GetAsync("/api/General/GetDropdownList/ENG_TYPE"),
                _httpClient.GetAsync("/api/General/GetDropdownList/HP"),
                _httpClient.GetAsync("/api/General/GetDropdownList/INS_OCCUPATION"),
                _httpClient.GetAsync("/api/General/GetDropdownList/NATIONALITY"),
             }.Where(t => t != null);
            // WhenAll returns the responses in the same order as the tasks.
            var result = await Task.WhenAll(tasks);
            // A failed status leaves the list null. For example, an error reply for
            // VESSEL_TYPE_MOB sets LstVesselType to null, and the picker then gets an empty list
            // from the getter.
            LstVesselType = (result[0] != null && result[0].IsSuccessStatusCode) ? await result[0].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVesselUsage = (result[1] != null && result[1].IsSuccessStatusCode) ? await result[1].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVesYearBuilt = (result[2] != null && result[2].IsSuccessStatusCode) ? await result[2].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstEngineType = (result[3] != null && result[3].IsSuccessStatusCode) ? await result[3].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstEngineHorsepower = (result[4] != null && result[4].IsSuccessStatusCode) ?
                  await result[4].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstProffesion = (result[5] != null && result[5].IsSuccessStatusCode) ?
              await result[5].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstNationality = (result[6] != null && result[6].IsSuccessStatusCode) ?
             await result[6].ConvertToObjectAsync<List<DropDownListItem>>() : null;

        }
        /// <summary>
        /// Everything runs inside a try whose catch discards the exception, so a network, parse or
        /// date failure simply ends the step once the loading dialog is disposed.
        /// </summary>
        private async Task OnStep1_ClickAsync()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading"))
                {
                    // The CRM lookup uses the civil ID that is currently on the policy. That ID is
                    // validated only further down, after this call.
                    using (var msg = await _httpClient.GetAsync("/Api/Policy/GetDataFromCrm/" + policyInfo.PolAssrCivilId))
                    {
                        // When the CRM call fails, prefill is skipped and validation continues
                        // with whatever the user entered.
                        if (msg.IsSuccessStatusCode)
                        {
                            var postedData = await msg.Content.ReadAsAsync<CrmDataResponse>();

                            if (postedData != null)
                            {
                                // A blocked flag of "1" stops the step before any validation or
                                // quote request.
                                if (postedData.AssrCivilIdblockYN == "1")
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK");
                                    return;
                                }
                                // Prefill applies only to anonymous use; for a logged-in user the
                                // constructor has already copied these fields from Session.
                                if (string.IsNullOrEmpty(Session.UserId))
                                {
                                    policyInfo.PolAssrName = postedData.AssrName;
                                    policyInfo.PolAssrEmail = postedData.AssrEmail;
                                    policyInfo.PolAssrMobile = postedData.AssrMobile;
                                    policyInfo.polAssrAddr1 = postedData.AssrAddr1;
                                    policyInfo.PolAssrPobox = postedData.AssrPobox;
                                }
                                // en-gb parsing reads the day before the month. Dates already on
                                // the policy are kept, and an unparsable string throws, which the
                                // outer catch swallows.
                                var culture = new CultureInfo("en-gb");
                                if (!policyInfo.PolAssrDob.HasValue)
                                    policyInfo.PolAssrDob = DateTime.Parse(postedData.AssrDateOfBirth, culture);
                                if (!policyInfo.PolAssrQidExpdt.HasValue)
                                    policyInfo.PolAssrQidExpdt = DateTime.Parse(postedData.AssrQidExpdt, culture);


                                // Takes the CRM occupation only when the policy has none, so a
                                // profession chosen earlier in step 3 survives a rerun of step 1.
                                if (string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion) && string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                                {

                                    PolicyInfo.PolAssrProffesion = postedData.AssrOccupation;
                                }
                            }
                        }
                        // Vessel validation runs whether or not the CRM lookup succeeded; each
                        // failure shows a localized alert and ends the step.
                        if (SelectedVesselType == null)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselType"));
                            return;
                        }
                        if (string.IsNullOrEmpty(SelectedVesselType.Code))
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselType"));
                            return;
                        }
                        if (SelectedVesselUsage == null)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselUsage"));
                            return;
                        }
                        if (string.IsNullOrEmpty(SelectedVesselUsage.Code))
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselUsage"));
                            return;
                        }
                        // Usage code "1002" skips the value check; any other usage needs PolLcSi1
                        // greater than zero.
                        if (SelectedVesselUsage.Code != "1002" && PolicyInfo.PolLcSi1 <= 0)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselValue"));
                            return;
                        }
                        if (SelectedVesYearBuilt == null)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselYear"));
                            return;
                        }
                        if (string.IsNullOrEmpty(SelectedVesYearBuilt.Code))
                        {
                            ShowAlert(Localizer.GetLabel("AppResources", "ValVesselYear"));
                            return;
                        }
                        if (Abs.Validations.Validations.IsInvalidCivilId(PolicyInfo.PolAssrCivilId))
                        {
                            ShowAlert(Localizer.GetLabel("AppResources", "ConstQIDMandatory"));
                            return;
                        }
                        // The request wraps the shared policy and shipment objects, and the
                        // selected codes are written into the shipment before it is posted.
                        GetQuoteRequest objQuoteReqInput = new GetQuoteRequest();
                        objQuoteReqInput.PropMobtPolicy = policyInfo;
                        objQuoteReqInput.PropMobtShipment = shipmentInfo;
                        if (SelectedVesselType != null)
                        {
                            objQuoteReqInput.PropMobtShipment.ShipVesType = SelectedVesselType.Code;
                        }
                        if (SelectedVesselUsage != null)
                        {
                            objQuoteReqInput.PropMobtShipment.ShipVesUsage = SelectedVesselUsage.Code;
                        }
                        if (SelectedVesYearBuilt != null)
                        {
                            objQuoteReqInput.PropMobtShipment.ShipVesYearBuilt = SelectedVesYearBuilt.Code;
                        }
                        if (SelectedVesselUsage != null)
                        {
                            objQuoteReqInput.PropMobtPolicy.PolSessionId = Session.ApiAuthToken;
                        }
                        // Fixed line-of-business, scheme and department codes are sent with every
                        // quote request.
                        objQuoteReqInput.PropMobtPolicy.PolLobCode = "20";
                        objQuoteReqInput.PropMobtPolicy.PolSchemeCode = "20001";
                        objQuoteReqInput.PropMobtPolicy.PolDeptCode = "20";
                        using (var postMessage = await _httpClient.PostAsJsonAsync("/Api/Policy/GetQuote", objQuoteReqInput))
                        {
                            // Only OK is handled; NotFound and every other status end the step
                            // with no message.
                            switch (postMessage.StatusCode)
                            {
                                case System.Net.HttpStatusCode.OK:
                                    {
                                        var result = await postMessage.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>();

                                        // Status 1 with data counts as success; anything else
                                        // shows the server's StatusMessage.
                                        if (result.Status == 1 && result.Data != null)
                                        {
                                            PolicyInfo = objQuoteReqInput.PropMobtPolicy;
                                            ShipmentInfo = objQuoteReqInput.PropMobtShipment;
                                            // These identifiers are kept on the shared objects;
                                            // step 4 later uses PolUid to load the summary.
                                            PolicyInfo.PolUid = result.Data.Poluid;
                                            ShipmentInfo.ShipUid = result.Data.Vehuid;
                                            if (!string.IsNullOrEmpty(result.Data.QuotNo))
                                            {
                                                PolicyInfo.PolQuotNo = result.Data.QuotNo;
                                                QuoteNumber = PolicyInfo.PolQuotNo;
                                            }
                                            // Cleared first so a repeated step 1 does not
                                            // duplicate products.
                                            LstSchemeApplProducts.Clear();
                                            foreach (var protfuctItem in result.Data.SchProducts)
                                            {
                                                SchemeApplProductsList prItem = new SchemeApplProductsList()
                                                {
                                                    ProdCode = protfuctItem.ProductCode,
                                                    ProductName = protfuctItem.ProductDesc,
                                                    ProdDeductable = protfuctItem.ProdDeductable == null ? "0" : protfuctItem.ProdDeductable,
                                                };
                                                // A product starts checked when it matches
                                                // PolProdCode. That code is empty on the first pass
                                                // and is set by step 2 on later passes.
                                                prItem.ProdIsChecked = prItem.ProdCode == objQuoteReqInput.PropMobtPolicy.PolProdCode;
                                                prItem.ProductCovers = new ObservableCollection<ProdCover>(protfuctItem.CoverDetails);
                                                foreach (var pCover in prItem.ProductCovers)
                                                {
                                                    // Covers flagged BC, DC, IC or IB are forced on and
                                                    // locked. An OC cover with a positive premium stays
                                                    // user-selectable and keeps its current selection.
                                                    // Every other cover is locked off; for example, an
                                                    // OC cover with CvrPremFc 0 falls through to this
                                                    // branch. CvrFlag must not be null, since it is
                                                    // trimmed.
                                                    if (pCover.CvrFlag.Trim() == "BC" ||
                                                  pCover.CvrFlag.Trim() == "DC" ||
                                                  pCover.CvrFlag.Trim() == "IC" ||
                                                  pCover.CvrFlag.Trim() == "IB")
                                                    {
                                                        pCover.CvrIsEnabled = false;
                                                        pCover.CvrSelectedYn = "Y";
                                                        pCover.SelectedYn = true;
                                                    }
                                                    else if (pCover.CvrPremFc > 0 && pCover.CvrFlag.Trim() == "OC")
                                                    {
                                                        pCover.CvrIsEnabled = true;
                                                    }
                                                    else
                                                    {
                                                        pCover.CvrIsEnabled = false;
                                                        pCover.CvrSelectedYn = "N";
                                                        pCover.SelectedYn = false;
                                                    }
                                                }
                                                LstSchemeApplProducts.Add(prItem);
                                            }
                                            // The step 2 page receives this instance, so it binds
                                            // the same products and policy.
                                            await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatStep2Page(this));
                                        }
                                        else
                                        {

                                            await Application.Current.MainPage.DisplayAlert("Error", result.StatusMessage, "OK");

                                        }
                                    }
                                    break;
                                case System.Net.HttpStatusCode.NotFound:
                                    break;

                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Validates the vessel details, then engine type and horsepower, in that order, stopping
        /// at the first failure. It then writes the engine codes into the shipment and posts the
        /// policy, shipment and a copy of the chosen covers.
        /// </summary>
        private async Task OnStep4_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                if (string.IsNullOrEmpty(ShipmentInfo.ShipVesName))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselname"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipRegistrationNo))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValRegno"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipPassengerCapacity))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValPassCap"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipMaterialofHull))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValMaterialHull"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipMaterialofHull))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValMaterialHull"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipVesselLength))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselLength"));
                    return;
                }
                if (string.IsNullOrEmpty(ShipmentInfo.ShipVesselBreadth))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValVesselBreadth"));
                    return;
                }
                // The engine pickers must hold an item with a non-empty code; step 3 may have
                // preselected them from codes saved by an earlier step 4.
                if (SelectedEngineType == null)
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValEngineType"));
                    return;
                }
                if (string.IsNullOrEmpty(SelectedEngineType.Code))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValEngineType"));
                    return;
                }
                if (SelectedEngineHorsepower == null)
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValHp"));
                    return;
                }
                if (string.IsNullOrEmpty(SelectedEngineHorsepower.Code))
                {
                    ShowAlert(Localizer.GetLabel("ResTransPleasureBoat", "ValHp"));
                    return;
                }
                SaveQuoteRequest objSaveQuote = new SaveQuoteRequest();
                if (SelectedEngineType != null)
                {
                    shipmentInfo.ShipEngineType = SelectedEngineType.Code;
                }
                if (SelectedEngineHorsepower != null)
                {
                    shipmentInfo.ShipEngineHorsePower = SelectedEngineHorsepower.Code;
                }
                objSaveQuote.PropMobtShipment = shipmentInfo;
                objSaveQuote.PropMobtPolicy = policyInfo;
                // Copies the covers selected in step 2; the server receives the SelectedYn and
                // CvrSelectedYn values set in step 1 or changed by the user.
                objSaveQuote.CoverDetails = new List<ProdCover>(CoverDetails);
                using (var msg = await _httpClient.PostAsJsonAsync("/Api/Policy/SaveQuoteDetails", objSaveQuote))
                {
                    switch (msg.StatusCode)
                    {
                        case System.Net.HttpStatusCode.OK:
                            {
                                var result = await msg.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>();
                                // On success a fresh summary view model is loaded by blocking
                                // twice, first FetchPolicyDetails with "Q" and then OnLoadAsync,
                                // both keyed by the PolUid from step 1, before its page is pushed.
                                if (result.Status == 1)
                                {
                                    PleasureBoatSummaryViewModel objSummaryViewModel = new PleasureBoatSummaryViewModel();
                                    Task.Run(async () => { await objSummaryViewModel.FetchPolicyDetails(policyInfo.PolUid, "Q"); }).Wait();
                                    Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(policyInfo.PolUid); }).Wait();
                                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(objSummaryViewModel));
                                }
                                else
                                {

                                    await Application.Current.MainPage.DisplayAlert("Error", result.StatusMessage, "OK");

                                }
                            }
                            break;
                        // NotFound and any other status end the step silently once the loading
                        // dialog closes.
                        case System.Net.HttpStatusCode.NotFound:
                            break;
                    }
                }
            }

        }
        /// <summary>
        /// Copies the base class's NetPremium into both premium fields, then requires exactly one
        /// checked product: two checked shows one error and none checked shows another.
        /// </summary>
        private async Task OnStep2_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                policyInfo.PolNetFcPrem = NetPremium;
                policyInfo.PolNetLcPrem = NetPremium;
                var pSchemeLst = LstSchemeApplProducts.Where(x => x.ProdIsChecked).ToList();
                if (pSchemeLst.Count > 1)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Kindly Select only one Product", "OK");
                    return;
                }
                if (pSchemeLst.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Kindly Select a Product to Proceed", "OK");
                    return;
                }
                // Only one checked product reaches this loop, so its covers and product code
                // become the policy's selection.
                foreach (var protfuctItem in pSchemeLst)
                {
                    if (protfuctItem.ProdIsChecked)
                    {
                        CoverDetails = protfuctItem.ProductCovers;
                        policyInfo.PolProdCode = protfuctItem.ProdCode;
                    }
                }
                // When no nationality is set, it is taken from the three characters at index 3 of
                // the civil ID, so 12345678901 gives "456". An ID shorter than six characters
                // throws here, and nothing in this method catches it.
                if (string.IsNullOrEmpty(PolicyInfo.PolAssrNation))
                {
                    PolicyInfo.PolAssrNation = policyInfo.PolAssrCivilId.Substring(3, 3);
                }
                // A code with no match sets null, which step 3 then rejects.
                SelectedNationality = LstNationality.FirstOrDefault(c => c.Code == policyInfo.PolAssrNation);
                if (!string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                {
                    // Profession is only looked up when the policy has one; a lookup miss sets
                    // SelectedProffesion to null.
                    SelectedProffesion = LstProffesion.FirstOrDefault(c => c.Code == policyInfo.PolAssrProffesion);
                }
                await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatStep3Page(this));
            }
        }
        /// <summary>
        /// Copies the selected profession code first, then validates the insured's fields in order,
        /// stopping at the first failure. On success it restores the engine pickers and moves to
        /// step 4.
        /// </summary>
        private async Task OnStep3_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The copy happens before validation, so even a run that fails validation
                // overwrites PolAssrProffesion, and the constructor's empty item writes its empty
                // code.
                if (SelectedProffesion != null)
                {
                    PolicyInfo.PolAssrProffesion = SelectedProffesion.Code;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrName))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransPleasureBoat", "ValInsuredName"), "OK");
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrMobile))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransPleasureBoat", "ValMobileNumber"), "OK");
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrEmail))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransPleasureBoat", "ValEmailaddress"), "OK");

                    return;
                }
                // These null checks read the policy directly rather than the properties, whose
                // getters substitute values when no policy exists.
                if (policyInfo.PolFmDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransPleasureBoat", "ValPolicyStartDt"), "OK");
                    return;
                }
                if (policyInfo.PolToDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransPleasureBoat", "ValPolicyEndDt"), "OK");
                    return;
                }
                if (policyInfo.PolAssrDob == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyDob"), "OK");
                    return;
                }
                if (policyInfo.PolAssrQidExpdt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyQIDExpDt"), "OK");
                    return;
                }

                if (SelectedNationality == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }

                if (string.IsNullOrEmpty(SelectedNationality.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }
                if (SelectedProffesion == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }

                if (string.IsNullOrEmpty(SelectedProffesion.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }
                // The image is required unless EditmodeYn is set.
                if (string.IsNullOrEmpty(VehImg2) && string.IsNullOrEmpty(EditmodeYn))
                {

                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValQatarIdupload"), "OK");
                    return;
                }
                else
                {
                    // Reselects the engine pickers from codes saved by an earlier step 4, so going
                    // back through the wizard shows the earlier choices; an unmatched code sets
                    // the picker to null.
                    if (!string.IsNullOrEmpty(shipmentInfo.ShipEngineHorsePower))
                    {
                        SelectedEngineHorsepower = LstEngineHorsepower.FirstOrDefault(c => c.Code == shipmentInfo.ShipEngineHorsePower);
                    }
                    if (!string.IsNullOrEmpty(shipmentInfo.ShipEngineType))
                    {
                        SelectedEngineType = LstEngineType.FirstOrDefault(c => c.Code == shipmentInfo.ShipEngineType);
                    }
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatStep4Page(this));
                }

            }
        }
    }
}
