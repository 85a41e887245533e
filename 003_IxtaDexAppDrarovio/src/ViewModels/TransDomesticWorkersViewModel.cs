/*
 * Keeps one MobtPolicy that every step writes into. The date properties read and write it
 * directly, and setting a new start date recomputes the end date from PolPeriod. The constructor
 * blocks while four drop-down lists load, and it seeds the sponsor from the session. Step 1 looks
 * up the sponsor's QID in the CRM, posts GetQuote, and turns the returned products and covers into
 * LstSchemeApplProducts. Step 2 copies the one checked product onto the policy. Step 4 posts the
 * policy, its covers and the ID copies to SaveQuoteDetails, then fills a summary view model by the
 * quote's PolUid.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// View model shared by the four domestic-worker quote pages: step 1 (worker type, policy
    /// period, sponsor QID) gets a quote, step 2 picks one product, step 3 holds the sponsor's
    /// details and step 4 the worker's, then the quote is saved and its summary opens. The same
    /// instance is passed from page to page.
    /// </summary>
    public class TransDomesticWorkersViewModel : BaseProductViewModel
    {
        /// <summary>
        /// This is the single policy that all four steps fill. Step 1 sends this very object in its
        /// quote request, so the worker type, period and line codes written there stay on it.
        /// </summary>
        private MobtPolicy policyInfo;
        /// <summary>
        /// LoadDropdownAsync fills each of these lists once. A list stays null if its load failed.
        /// </summary>
        private List<DropDownListItem> lstWorkerType;
        private List<DropDownListItem> lstPolicyPeriod;
        private List<DropDownListItem> lstNationality;
        private List<DropDownListItem> lstProffesion;
        private DropDownListItem selectedWorkerType;
        private DropDownListItem selectedPolicyPeriod;
        private DropDownListItem selectedNationality;
        private DropDownListItem selectedProffesion;
        private DropDownListItem selectedWorkerNationality;

        /// <summary>
        /// Any non-empty value means a saved quote is being edited; the ID copies are then not
        /// asked for again.
        /// </summary>
        public string EditmodeYn { get; set; }
        /// <summary>
        /// Setting this raises no change notification. From then on, the date properties below read
        /// and write the new object.
        /// </summary>
        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set { policyInfo = value; }
        }
        /// <summary>
        /// This is set only when a quote reply carries a quote number; otherwise it keeps any
        /// earlier value.
        /// </summary>
        public string QuoteNumber { get; set; }
        /// <summary>
        /// Step 2 points this at the chosen product's own cover collection. Cover choices made on
        /// the step 2 page are therefore the ones step 4 copies into the save request.
        /// </summary>
        public ObservableCollection<ProdCover> CoverDetails { get; set; }

        /// <summary>
        /// Each command runs one step's handler. Steps 1 to 3 end by pushing the next page with
        /// this same instance.
        /// </summary>
        public ICommand CmdStep1 { get; protected set; }
        public ICommand CmdStep2 { get; protected set; }
        public ICommand CmdStep3 { get; protected set; }
        public ICommand CmdStep4 { get; protected set; }

        /// <summary>
        /// The list getters return a fresh empty list while a load has failed, so bindings and
        /// the FirstOrDefault lookups never see null.
        /// </summary>
        public List<DropDownListItem> LstWorkerType
        {
            get { return lstWorkerType != null ? lstWorkerType : new List<DropDownListItem>(); }
            set { lstWorkerType = value; }
        }
        public List<DropDownListItem> LstPolicyPeriod
        {
            get { return lstPolicyPeriod != null ? lstPolicyPeriod : new List<DropDownListItem>(); }
            set { lstPolicyPeriod = value; }
        }
        public List<DropDownListItem> LstNationality
        {
            get { return lstNationality != null ? lstNationality : new List<DropDownListItem>(); }
            set { lstNationality = value; }
        }
        public List<DropDownListItem> LstProffesion
        {
            get { return lstProffesion != null ? lstProffesion : new List<DropDownListItem>(); }
            set { lstProffesion = value; }
        }

        /// <summary>
        /// Step 1 requires a non-empty Code and writes it to PolWorkerType.
        /// </summary>
        public DropDownListItem SelectedWorkerType
        {
            get { return selectedWorkerType; }
            set
            {
                selectedWorkerType = value;
                OnPropertyChanged("SelectedWorkerType");
            }
        }
        /// <summary>
        /// The Code becomes PolPeriod only in step 1. Until then PolicyEndDate finds no period and
        /// uses twelve months, so picking a period alone does not move the end date.
        /// </summary>
        public DropDownListItem SelectedPolicyPeriod
        {
            get { return selectedPolicyPeriod; }
            set
            {
                selectedPolicyPeriod = value;
                OnPropertyChanged("SelectedPolicyPeriod");
            }
        }
        /// <summary>
        /// The sponsor's nationality (step 3).
        /// </summary>
        public DropDownListItem SelectedNationality
        {
            get { return selectedNationality; }
            set
            {
                selectedNationality = value;
                OnPropertyChanged("SelectedNationality");
            }
        }
        /// <summary>
        /// The constructor sets an empty item here. Step 3 rejects it until an item with a Code is
        /// picked.
        /// </summary>
        public DropDownListItem SelectedProffesion
        {
            get { return selectedProffesion; }
            set
            {
                selectedProffesion = value;
                OnPropertyChanged("SelectedProffesion");
            }
        }
        /// <summary>
        /// The worker's nationality (step 4), picked from the same nationality list.
        /// </summary>
        public DropDownListItem SelectedWorkerNationality
        {
            get { return selectedWorkerNationality; }
            set
            {
                selectedWorkerNationality = value;
                OnPropertyChanged("SelectedWorkerNationality");
            }
        }

        /// <summary>
        /// Setting the start date also sets PolToDt through its property, so both dates raise
        /// change notifications.
        /// </summary>
        public DateTime? PolFmDt
        {
            get { return policyInfo == null ? null : policyInfo.PolFmDt; }
            set
            {
                // With no policy the value is not stored, though PolFmDt is still notified.
                if (policyInfo != null)
                {
                    policyInfo.PolFmDt = value;
                    // The end date follows the start date over the chosen period.
                    PolToDt = PolicyEndDate(value);
                }
                OnPropertyChanged("PolFmDt");
            }
        }
        public DateTime? PolToDt
        {
            get { return policyInfo == null ? null : policyInfo.PolToDt; }
            set
            {
                if (policyInfo != null) policyInfo.PolToDt = value;
                OnPropertyChanged("PolToDt");
            }
        }
        /// <summary>
        /// Step 1 fills this from the CRM only while it is empty, and step 3 requires it.
        /// </summary>
        public DateTime? PolAssrDob
        {
            get { return policyInfo == null ? null : policyInfo.PolAssrDob; }
            set
            {
                if (policyInfo != null) policyInfo.PolAssrDob = value;
                OnPropertyChanged("PolAssrDob");
            }
        }
        /// <summary>
        /// Like PolAssrDob, step 1 fills this from the CRM only while it is empty, and step 3
        /// requires it.
        /// </summary>
        public DateTime? PolAssrQidExpdt
        {
            get { return policyInfo == null ? null : policyInfo.PolAssrQidExpdt; }
            set
            {
                if (policyInfo != null) policyInfo.PolAssrQidExpdt = value;
                OnPropertyChanged("PolAssrQidExpdt");
            }
        }

        /// <summary>
        /// This is set to the moment of construction, so a start date cannot be picked earlier than
        /// that.
        /// </summary>
        public DateTime? MinDate { get; set; }
        /// <summary>
        /// The policy date pickers share this bound; it is the date picker's own default, so the
        /// derived end date is never clamped.
        /// </summary>
        public DateTime? MaxDate { get; set; }
        /// <summary>
        /// Together with DobMaxDate, this allows dates of birth between 75 and 18 years before
        /// construction.
        /// </summary>
        public DateTime? DobMinDate { get; set; }
        public DateTime? DobMaxDate { get; set; }
        /// <summary>
        /// Earliest date of birth a worker may have.
        /// </summary>
        public DateTime? DtWorkersMaxAge { get; set; }
        /// <summary>
        /// This is one day after construction, so an ID expiry date picked under this bound cannot
        /// already have passed.
        /// </summary>
        public DateTime? QatarIDMinDate { get; set; }

        /// <summary>
        /// Base64 copy of the worker's QID (step 4).
        /// </summary>
        public string VehImg1 { get; set; }
        /// <summary>
        /// Base64 copy of the sponsor's ID (step 3).
        /// </summary>
        public string VehImg2 { get; set; }

        /// <summary>
        /// Blocks until the drop-down lists are loaded, so a caller can pick items from them right
        /// after construction (the summary's edit does).
        /// </summary>
        public TransDomesticWorkersViewModel()
        {
            policyInfo = new MobtPolicy();
            // The load runs on a pool thread, so its awaits do not need the thread that Wait is
            // holding. If a request throws, the exception comes out of Wait as an
            // AggregateException and the constructor throws. A non-success status only leaves that
            // list empty.
            Task.Run(async () => { await LoadDropdownAsync(); }).Wait();
            // Premiums start at zero, and step 2 sets the net ones from NetPremium.
            policyInfo.PolNetFcPrem = 0;
            policyInfo.PolNetLcPrem = 0;
            policyInfo.PolNetPremFcVat = 0;
            policyInfo.PolNetPremLcVat = 0;
            // The issue date and the start date are both the moment of construction.
            policyInfo.PolIssDt = DateTime.Now;
            policyInfo.PolFmDt = DateTime.Now;
            // The default end is one year less a day, the same end PolicyEndDate gives for its
            // twelve-month fallback.
            policyInfo.PolToDt = DateTime.Now.AddYears(1).AddDays(-1);
            // The sponsor is the signed-in user; step 1 fills the rest from the CRM for a guest.
            policyInfo.PolAssrCivilId = Session.UserId;
            policyInfo.PolAssrMobile = Session.MobileNo;
            policyInfo.PolAssrName = Session.UserName;
            policyInfo.PolAssrEmail = Session.EmailAddress;
            SelectedProffesion = new DropDownListItem();
            MinDate = DateTime.Now;
            MaxDate = new DateTime(2100, 12, 31);
            // Sponsor and worker are both adults; a worker may be at most 60.
            DobMaxDate = DateTime.Now.AddYears(-18);
            DobMinDate = DateTime.Now.AddYears(-75);
            DtWorkersMaxAge = DateTime.Now.AddYears(-60);
            QatarIDMinDate = DateTime.Now.AddDays(1);
            CmdStep1 = new Command(async () => { await OnStep1_ClickAsync(); });
            CmdStep2 = new Command(async () => { await OnStep2_ClickAsync(); });
            CmdStep3 = new Command(async () => { await OnStep3_ClickAsync(); });
            CmdStep4 = new Command(async () => { await OnStep4_ClickAsync(); });
        }

        /// <summary>
        /// Start plus the policy period in months (the period list's codes), less one day; twelve
        /// months while no period is chosen.
        /// </summary>
        private DateTime? PolicyEndDate(DateTime? pFromDate)
        {
            // A cleared start date clears the end date too.
            if (!pFromDate.HasValue)
            {
                return null;
            }
            int months;
            // A missing, non-numeric, zero or negative period falls back to twelve months.
            if (policyInfo == null || !int.TryParse(policyInfo.PolPeriod, out months) || months <= 0)
            {
                months = 12;
            }
            // AddMonths keeps the day unless the target month is shorter. A start on the 31st with
            // period "1" into a 30-day month gives the 30th, and less one day the 29th. With
            // period "12", a start on the 10th ends on the 9th a year later.
            return pFromDate.Value.AddMonths(months).AddDays(-1);
        }

        /// <summary>
        /// Results are read by index, so the order of the requests must match the assignments.
        /// </summary>
        private async Task LoadDropdownAsync()
        {
            // The four requests run at once. WhenAll returns their responses in list order, which
            // the index reads below rely on.
            var result = await Task.WhenAll(new List<Task<HttpResponseMessage>>
            {
                _httpClient.GetAsync("/api/General/GetDropdownList/DOM_WORKER_TYPE"),
                _httpClient.GetAsync("/api/General/GetDropdownList/DOM_POL_PERIOD"),
                _httpClient.GetAsync("/api/General/GetDropdownList/NATIONALITY"),
                _httpClient.GetAsync("/api/General/GetDropdownList/INS_OCCUPATION")
            });
            // A missing or non-success response stores null, and the getter then hands out an
            // empty list.
            LstWorkerType = (result[0] != null && result[0].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[0]) : null;
            LstPolicyPeriod = (result[1] != null && result[1].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[1]) : null;
            LstNationality = (result[2] != null && result[2].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[2]) : null;
            LstProffesion = (result[3] != null && result[3].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[3]) : null;
        }

        /// <summary>
        /// Step 1: CRM data for the sponsor's QID, the worker type and period checked, a quote
        /// requested and its products listed for step 2.
        /// </summary>
        private async Task OnStep1_ClickAsync()
        {
            // The loading dialog covers the CRM call, the quote request and the push to step 2. It
            // closes on every return.
            using (UserDialogs.Instance.Loading("Loading"))
            {
                try
                {
                    // The CRM lookup runs before the checks below, so it is made even for a QID
                    // that later fails validation.
                    using (var response = await _httpClient.GetAsync("/Api/Policy/GetDataFromCrm/" + policyInfo.PolAssrCivilId))
                    {
                        // A failed CRM call does not stop the step.
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsAsync<CrmDataResponse>();
                            // A body that reads as null skips the CRM data, and the step goes on
                            // to the checks.
                            if (result != null)
                            {
                                // A blocked QID ends the step before any check or quote.
                                if (result.AssrCivilIdblockYN == "1")
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK");
                                    return;
                                }
                                // Only a guest's name and contact fields are overwritten from the
                                // CRM. A signed-in sponsor keeps the session values set in the
                                // constructor.
                                if (string.IsNullOrEmpty(Session.UserId))
                                {
                                    policyInfo.PolAssrName = result.AssrName;
                                    policyInfo.PolAssrEmail = result.AssrEmail;
                                    policyInfo.PolAssrMobile = result.AssrMobile;
                                    policyInfo.polAssrAddr1 = result.AssrAddr1;
                                    policyInfo.PolAssrPobox = result.AssrPobox;
                                }
                                // CRM dates are day/month/year; dates already on the policy are
                                // kept.
                                var provider = new System.Globalization.CultureInfo("en-gb");
                                if (!policyInfo.PolAssrDob.HasValue)
                                {
                                    // DateTime.Parse throws on an empty or unreadable CRM date.
                                    // The catch below then ends the step with no message.
                                    policyInfo.PolAssrDob = DateTime.Parse(result.AssrDateOfBirth, provider);
                                }
                                if (!policyInfo.PolAssrQidExpdt.HasValue)
                                {
                                    policyInfo.PolAssrQidExpdt = DateTime.Parse(result.AssrQidExpdt, provider);
                                }
                                // The CRM occupation is only a default. Step 2 selects it in the
                                // list, and step 3 writes back whichever code is picked.
                                if (string.IsNullOrEmpty(policyInfo.PolAssrProffesion))
                                {
                                    policyInfo.PolAssrProffesion = result.AssrOccupation;
                                }
                            }
                        }
                    }

                    // The selections are checked after the CRM call, in this order, and only the
                    // first failure is shown.
                    if (SelectedWorkerType == null || string.IsNullOrEmpty(SelectedWorkerType.Code))
                    {
                        ShowAlert("Worker type is mandatory");
                        return;
                    }
                    if (SelectedPolicyPeriod == null || string.IsNullOrEmpty(SelectedPolicyPeriod.Code))
                    {
                        ShowAlert("Policy period is mandatory");
                        return;
                    }
                    if (Abs.Validations.Validations.IsInvalidCivilId(policyInfo.PolAssrCivilId))
                    {
                        ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQid"));
                        return;
                    }

                    GetQuoteRequest objQuoteReqInput = new GetQuoteRequest();
                    // The request wraps policyInfo itself, so the values set below land on the
                    // view model's policy even when the quote then fails.
                    objQuoteReqInput.PropMobtPolicy = policyInfo;
                    objQuoteReqInput.PropMobtPolicy.PolWorkerType = SelectedWorkerType.Code;
                    objQuoteReqInput.PropMobtPolicy.PolPeriod = SelectedPolicyPeriod.Code;
                    // PolPeriod is now set, so the end date is recomputed through the property,
                    // which notifies the page. With period "24", the end is two years less a day
                    // after the start.
                    PolToDt = PolicyEndDate(policyInfo.PolFmDt);
                    // Fixed line, scheme and department codes of the domestic workers product.
                    objQuoteReqInput.PropMobtPolicy.PolSessionId = Session.ApiAuthToken;
                    objQuoteReqInput.PropMobtPolicy.PolLobCode = "50";
                    objQuoteReqInput.PropMobtPolicy.PolSchemeCode = "50002";
                    objQuoteReqInput.PropMobtPolicy.PolDeptCode = "40";

                    using (var getquoteresponse = await _httpClient.PostAsJsonAsync("/Api/Policy/GetQuote", objQuoteReqInput))
                    {
                        // Only OK is handled. NotFound and every other status end the step without
                        // a message.
                        switch (getquoteresponse.StatusCode)
                        {
                            case HttpStatusCode.OK:
                                var apiResult = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(getquoteresponse);
                                // Status 1 with data means success. Any other reply shows the
                                // server's message and stays on step 1.
                                if (apiResult.Status == 1 && apiResult.Data != null)
                                {
                                    PolicyInfo = objQuoteReqInput.PropMobtPolicy;
                                    // Step 4 tags the ID copies with this PolUid and loads the
                                    // summary by it.
                                    PolicyInfo.PolUid = apiResult.Data.Poluid;
                                    if (!string.IsNullOrEmpty(apiResult.Data.QuotNo))
                                    {
                                        PolicyInfo.PolQuotNo = apiResult.Data.QuotNo;
                                        QuoteNumber = PolicyInfo.PolQuotNo;
                                    }
                                    // Rebuilt on every quote, so repeating step 1 leaves no
                                    // products of an earlier quote.
                                    LstSchemeApplProducts.Clear();
                                    // Every product in the reply becomes one entry carrying its
                                    // own covers.
                                    foreach (SchemeApplProducts item in apiResult.Data.SchProducts)
                                    {
                                        SchemeApplProductsList objChildProducts = new SchemeApplProductsList();
                                        objChildProducts.ProdCode = item.ProductCode;
                                        objChildProducts.ProductName = item.ProductDesc;
                                        // A product with no deductible shows "0".
                                        objChildProducts.ProdDeductable = (item.ProdDeductable == null) ? "0" : item.ProdDeductable;
                                        // A product is pre-checked only when its code matches one
                                        // that step 2 already stored on the policy, as when step 1
                                        // is repeated.
                                        objChildProducts.ProdIsChecked = PolicyInfo.PolProdCode == item.ProductCode;
                                        objChildProducts.ProductCovers = new ObservableCollection<ProdCover>(item.CoverDetails);
                                        // BC, DC, IC and IB covers are always on and locked; an OC
                                        // cover with a premium is the user's choice; any other is
                                        // locked off.
                                        foreach (ProdCover itemCover in objChildProducts.ProductCovers)
                                        {
                                            // Flags are compared after trimming, so codes padded
                                            // with spaces still match.
                                            if (itemCover.CvrFlag.Trim() == "BC" || itemCover.CvrFlag.Trim() == "DC" || itemCover.CvrFlag.Trim() == "IC" || itemCover.CvrFlag.Trim() == "IB")
                                            {
                                                itemCover.CvrIsEnabled = false;
                                                itemCover.CvrSelectedYn = "Y";
                                                itemCover.SelectedYn = true;
                                            }
                                            else if (itemCover.CvrPremFc > 0 && itemCover.CvrFlag.Trim() == "OC")
                                            {
                                                itemCover.CvrIsEnabled = true;
                                            }
                                            else
                                            {
                                                itemCover.CvrIsEnabled = false;
                                                itemCover.CvrSelectedYn = "N";
                                                itemCover.SelectedYn = false;
                                            }
                                        }
                                        LstSchemeApplProducts.Add(objChildProducts);
                                    }
                                    // Step 2 gets this same instance, so its page binds to the
                                    // LstSchemeApplProducts filled above.
                                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersStep2Page(this));
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", apiResult.StatusMessage, "OK");
                                }
                                break;
                            case HttpStatusCode.NotFound:
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends the step without a message, as in the other products.
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Step 2: exactly one product must be checked; its covers and code go onto the policy.
        /// </summary>
        private async Task OnStep2_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // Both net premiums take NetPremium before the product check, so they are written
                // even when the step stops there.
                policyInfo.PolNetFcPrem = NetPremium;
                policyInfo.PolNetLcPrem = NetPremium;
                var lstSelected = LstSchemeApplProducts.Where(x => x.ProdIsChecked).ToList();
                // Having none or more than one product checked stops the step with the same
                // message.
                if (lstSelected.Count != 1)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValProdSelect"), "OK");
                    return;
                }
                // The product's collection is kept by reference, not copied, so later cover
                // changes show up in CoverDetails.
                CoverDetails = lstSelected[0].ProductCovers;
                policyInfo.PolProdCode = lstSelected[0].ProdCode;
                // With no nationality yet, the code is taken from digits 4 to 6 of the QID.
                if (string.IsNullOrEmpty(policyInfo.PolAssrNation))
                {
                    policyInfo.PolAssrNation = policyInfo.PolAssrCivilId.Substring(3, 3);
                }
                // A code that is not in the list leaves SelectedNationality null, and step 3 then
                // reports the nationality as missing.
                SelectedNationality = LstNationality.FirstOrDefault(c => c.Code == policyInfo.PolAssrNation);
                // With no occupation on the policy, the current selection is left as it is; at
                // first that is the empty item from the constructor.
                if (!string.IsNullOrEmpty(policyInfo.PolAssrProffesion))
                {
                    SelectedProffesion = LstProffesion.FirstOrDefault(c => c.Code == policyInfo.PolAssrProffesion);
                }
                // Step 3 gets this same instance.
                await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersStep3Page(this));
            }
        }

        /// <summary>
        /// Step 3: the sponsor's details; the first missing one is shown.
        /// </summary>
        private async Task OnStep3_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The sponsor fields are checked in this order. Steps 1 and 2 may already have
                // filled them from the session, the CRM or the QID.
                if (string.IsNullOrEmpty(policyInfo.PolAssrName))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValInsuredName"));
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrMobile))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValMobileNumber"));
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrEmail))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValEmailaddress"));
                    return;
                }
                if (policyInfo.PolFmDt == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValPolicyStartDt"));
                    return;
                }
                if (policyInfo.PolToDt == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValPolicyEndDt"));
                    return;
                }
                if (policyInfo.PolAssrDob == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValPolicyDob"));
                    return;
                }
                if (policyInfo.PolAssrQidExpdt == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValPolicyQIDExpDt"));
                    return;
                }
                if (SelectedNationality == null || string.IsNullOrEmpty(SelectedNationality.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }
                if (SelectedProffesion == null || string.IsNullOrEmpty(SelectedProffesion.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }
                // The sponsor's ID copy is required only when not editing; any value in EditmodeYn
                // skips this check.
                if (string.IsNullOrEmpty(VehImg2) && string.IsNullOrEmpty(EditmodeYn))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQatarIdupload"));
                    return;
                }
                // The picked nationality and occupation are written to the policy only after every
                // check has passed.
                policyInfo.PolAssrNation = SelectedNationality.Code;
                policyInfo.PolAssrProffesion = SelectedProffesion.Code;
                await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersStep4Page(this));
            }
        }

        /// <summary>
        /// Step 4: the worker's details, then the quote is saved with the chosen covers and the ID
        /// copies, and its summary opens.
        /// </summary>
        private async Task OnStep4_ClickAsync()
        {
            TransDomesticSummaryViewModel objSummaryViewModel;
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The worker fields are checked in this order, and each failure stops the step
                // before anything is sent.
                if (string.IsNullOrEmpty(policyInfo.PolWorkersName))
                {
                    ShowAlert("Worker name is mandatory");
                    return;
                }
                if (policyInfo.PolWorkerDateofBirth == null)
                {
                    ShowAlert("Worker date of birth is mandatory");
                    return;
                }
                if (SelectedWorkerNationality == null || string.IsNullOrEmpty(SelectedWorkerNationality.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolWorkersPassportNo))
                {
                    ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValPassportNo"));
                    return;
                }
                // The worker ID is a QID.
                if (Abs.Validations.Validations.IsInvalidCivilId(policyInfo.PolWorkersID))
                {
                    ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValQid"));
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolWorkersMobileNo))
                {
                    ShowAlert("Worker mobile number is mandatory");
                    return;
                }
                // As in step 3, the worker's QID copy may be missing only in edit mode.
                if (string.IsNullOrEmpty(VehImg1) && string.IsNullOrEmpty(EditmodeYn))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQatarIdupload"));
                    return;
                }

                SaveQuoteRequest objSaveQuote = new SaveQuoteRequest();
                objSaveQuote.PropMobtPolicy = policyInfo;
                // The covers are copied into a new list, including any OC cover the user switched
                // on in step 2.
                objSaveQuote.CoverDetails = new List<ProdCover>(CoverDetails);
                var lstImages = new List<MobtImages>();
                // A copy is sent only when one was taken, so an edit with no new images sends no
                // image entries. The sponsor's copy goes with file type "501".
                if (VehImg2 != null)
                {
                    lstImages.Add(new MobtImages
                    {
                        PimgPolUid = policyInfo.PolUid,
                        PimgImage = VehImg2,
                        PimgRefNo = "00",
                        PimgFileType = "501",
                        PimgImagePath = "~/Repository/Policy/DomesticWorkers/",
                        PimgDesc = Guid.NewGuid().ToString().Replace("-", String.Empty) + ".jpeg"
                    });
                }
                // The worker's copy goes with file type "502".
                if (VehImg1 != null)
                {
                    // Each image name is a new GUID with its dashes removed, giving 32 hex digits,
                    // plus ".jpeg", so the two copies get different names.
                    lstImages.Add(new MobtImages
                    {
                        PimgPolUid = policyInfo.PolUid,
                        PimgImage = VehImg1,
                        PimgRefNo = "00",
                        PimgFileType = "502",
                        PimgImagePath = "~/Repository/Policy/DomesticWorkers/",
                        PimgDesc = Guid.NewGuid().ToString().Replace("-", String.Empty) + ".jpeg"
                    });
                }
                objSaveQuote.PropMobtImages = lstImages;
                using (var saveQuoteResponse = await _httpClient.PostAsJsonAsync("/Api/Policy/SaveQuoteDetails", objSaveQuote))
                {
                    switch (saveQuoteResponse.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            var apiResult = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(saveQuoteResponse);
                            // Status 1 means the quote was saved. Otherwise the server's message
                            // is shown and step 4 stays open.
                            if (apiResult.Status == 1)
                            {
                                // A new summary view model is filled by the PolUid that step 1
                                // set.
                                objSummaryViewModel = new TransDomesticSummaryViewModel();
                                // Both loads finish before the summary page opens.
                                Task.Run(async () => { await objSummaryViewModel.FetchPolicyDetails(policyInfo.PolUid, "Q"); }).Wait();
                                Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(policyInfo.PolUid); }).Wait();
                                await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersSummaryPage(objSummaryViewModel));
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", apiResult.StatusMessage, "OK");
                            }
                            break;
                        // NotFound, like any other non-OK status, closes the dialog and leaves
                        // step 4 as it is.
                        case HttpStatusCode.NotFound:
                            break;
                    }
                }
            }
        }
    }
}
