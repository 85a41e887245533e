/*
 * Drives a four-step home insurance quote wizard in which every page binds to one shared instance,
 * each step pushing the next page with this. The constructor builds a blank policy, blocks until
 * eight dropdown lists load from the API, pre-fills contact details from Session and wires the
 * step commands. Step 1 merges CRM data, validates and requests a quote that fills the product
 * list; step 2 fixes one product; step 3 checks personal details; step 4 checks the address, saves
 * the quote with any ID image and opens a summary. All steps edit the same policy, so later steps
 * rely on values earlier ones set.
 */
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
using Acr.UserDialogs;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// View model for the home quote pages; the step methods use the inherited _httpClient,
    /// ShowAlert, NetPremium and LstSchemeApplProducts members alongside the fields declared here.
    /// </summary>
    public class TransHomeViewModel: BaseProductViewModel
    {

        /// <summary>
        /// Backing fields for the dropdown lists and their selections; the lists are filled once,
        /// by LoadDropdownAsync during construction.
        /// </summary>
        private List<DropDownListItem> lstProffesion;
        private DropDownListItem selectedProffesion;
        /// <summary>
        /// The one policy record every step edits; the date properties below read and write through
        /// it, and the quote and save requests send it.
        /// </summary>
        private MobtPolicy policyInfo;
        private DropDownListItem selectedNationality;
        private DropDownListItem selectedBuildingType;
        private DropDownListItem selectedZone;
        /// <summary>
        /// When non-empty, step 3 no longer requires an ID image to be uploaded.
        /// </summary>
        public string EditmodeYn { get; set; }
        public DateTime? PolFmDt
        {
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolFmDt;
                }
                return null;
            }

            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolFmDt = value;
                    // The end date follows the start as one day short of twelve months later, e.g.
                    // a start on the 10th of a month gives an end on the 9th of that month the
                    // next year.
                    this.PolToDt = policyInfo.PolFmDt.Value.AddMonths(12).AddDays(-1);
                }
                // Notifications are raised even when there is no policy and nothing was stored.
                OnPropertyChanged("PolFmDt");
                OnPropertyChanged("CustPolToDt");
            }
        }
        /// <summary>
        /// Can be set on its own; only the PolFmDt setter recomputes it from the start date.
        /// </summary>
        public DateTime? PolToDt
        {
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolToDt;
                }
                return null;
            }

            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolToDt = value;
                }
                OnPropertyChanged("PolToDt");
            }
        }

        /// <summary>
        /// Holds the uploaded ID image as a string; step 3 requires it unless EditmodeYn is set and
        /// step 4 attaches it to the saved quote. VehImg1 reads and writes this same value.
        /// </summary>
        public string vehImg1 { get; set; }
        public string VehImg1
        {
            get
            {
                return vehImg1;
            }
            set
            {
                vehImg1 = value;
            }
        }
        /// <summary>
        /// Each list property hands back a new empty list when its backing field is null, which
        /// happens when the dropdown request failed, so the FirstOrDefault lookups in the step
        /// methods find nothing instead of throwing.
        /// </summary>
        public List<DropDownListItem> LstProffesion
        {
            get
            {
                if (lstProffesion != null)
                {
                    return lstProffesion;
                }
                return new List<DropDownListItem>();
            }
            set { lstProffesion = value; }
        }
        public DropDownListItem SelectedProffesion
        {
            get
            {
                return selectedProffesion;
            }
            set
            {
                selectedProffesion = value;
                OnPropertyChanged("SelectedProffesion");
            }
        }
        public DateTime? PolAssrQidExpdt
        {
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolAssrQidExpdt;
                }
                // Unlike PolFmDt, a missing policy is reported as default(DateTime) rather than
                // null; PolAssrDob does the same.
                return new DateTime?(default(DateTime));
            }
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolAssrQidExpdt = value;
                }
                OnPropertyChanged("PolAssrQidExpdt");
            }
        }
        public DateTime? PolAssrDob
        {
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolAssrDob;
                }
                return new DateTime?(default(DateTime));
            }
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolAssrDob = value;
                }
                OnPropertyChanged("PolAssrDob");
            }
        }
        /// <summary>
        /// Set in the constructor to tomorrow and to one year before now.
        /// </summary>
        public DateTime? QatarIDMinDate { get; set; }
        public DateTime? DobMaxDate { get; set; }
        /// <summary>
        /// Commands for the four wizard steps, assigned in the constructor; each runs its step
        /// method asynchronously.
        /// </summary>
        public ICommand CmdStep1 { get; protected set; }
        public ICommand CmdStep2 { get; protected set; }
        public ICommand CmdStep4 { get; protected set; }
        public ICommand CmdPlanExpand { get; protected set; }
        /// <summary>
        /// Replaced by the request's policy after a successful quote in step 1; the setter raises
        /// no change notification.
        /// </summary>
        public MobtPolicy PolicyInfo
        {
            get
            {
                return policyInfo;
            }
            set
            {
                policyInfo = value;
            }
        }
        /// <summary>
        /// Set in step 1 from the quote number the GetQuote response returns, when that number is
        /// not empty.
        /// </summary>
        public string QuoteNumber { get; set; }
        /// <summary>
        /// Pre-selected in step 2 from the policy's nationality code and written back to the policy
        /// in step 3.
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
        /// Unlike SelectedNationality, the building type, zone, mortgage bank and location setters
        /// raise no change notification; step 3 assigns them before pushing the step 4 page.
        /// </summary>
        public DropDownListItem SelectedBuildingType
        {
            get
            {
                return selectedBuildingType;
            }
            set
            {
                selectedBuildingType = value;
            }
        }
        public DropDownListItem SelectedZone
        {
            get
            {
                return selectedZone;
            }
            set
            {
                selectedZone = value;
            }
        }
        private List<DropDownListItem> lstBuildingType;
        private List<DropDownListItem> lstLocation;
        private List<DropDownListItem> lstMortageBank;
        public DateTime? MinDate { get; set; }
        private List<DropDownListItem> lstZone;
        public List<DropDownListItem> LstBuildingType
        {
            get
            {
                if (lstBuildingType != null)
                {
                    return lstBuildingType;
                }
                return new List<DropDownListItem>();
            }
            set { lstBuildingType = value; }
        }
        public List<DropDownListItem> LstLocation
        {
            get
            {
                if (lstLocation != null)
                {
                    return lstLocation;
                }
                return new List<DropDownListItem>();
            }
            set { lstLocation = value; }
        }
        public List<DropDownListItem> LstMortageBank
        {
            get
            {
                if (lstMortageBank != null)
                {
                    return lstMortageBank;
                }
                return new List<DropDownListItem>();
            }
            set { lstMortageBank = value; }
        }
        public List<DropDownListItem> LstZone
        {
            get
            {
                if (lstZone != null)
                {
                    return lstZone;
                }
                return new List<DropDownListItem>();
            }
            set { lstZone = value; }
        }

        public ICommand CmdStep3 { get; protected set; }
        public DropDownListItem SelectedMortageBank
        {
            get
            {
                return selectedMortageBank;
            }
            set
            {
                selectedMortageBank = value;
            }
        }
        public DropDownListItem SelectedLocation
        {
            get
            {
                return selectedLocation;
            }
            set
            {
                selectedLocation = value;
            }
        }
        private DropDownListItem selectedMortageBank;
        private DropDownListItem selectedLocation;
        private List<DropDownListItem> lstNationality;

        public List<DropDownListItem> LstNationality
        {
            get
            {
                if (lstNationality != null)
                {
                    return lstNationality;
                }
                return new List<DropDownListItem>();
            }
            set { lstNationality = value; }
        }
        /// <summary>
        /// Covers of the product chosen in step 2; step 4 copies them into the save request.
        /// </summary>
        public ObservableCollection<ProdCover> CoverDetails { get; set; }
        private List<DropDownListItem> lstContents;
        private List<DropDownListItem> lstJewlryCvrYN;
        private DropDownListItem selectedContents;
        /// <summary>
        /// Jewellery cover is a plain flag here; step 1 turns it into "Y" or "N" on the policy.
        /// </summary>
        private bool selectedJewlryCvrYN;

        public List<DropDownListItem> LstContents
        {
            get
            {
                if (lstContents != null)
                {
                    return lstContents;
                }
                return new List<DropDownListItem>();
            }
            set { lstContents = value; }
        }
        public List<DropDownListItem> LstJewlryCvrYN
        {
            get
            {
                if (lstJewlryCvrYN != null)
                {
                    return lstJewlryCvrYN;
                }
                return new List<DropDownListItem>();
            }
            set { lstJewlryCvrYN = value; }
        }
        /// <summary>
        /// True only after a contents option with a non-empty code was selected; see
        /// SelectedContents.
        /// </summary>
        public bool ConentsEnableYn { get; set; }
        /// <summary>
        /// Choosing an option with a code enables the contents value and raises notifications for
        /// both properties; choosing one with an empty code disables it and resets PolContentsValue
        /// to 0 without any notification; null only stores the selection.
        /// </summary>
        public DropDownListItem SelectedContents
        {
            get
            {
                return selectedContents;
            }
            set
            {
                selectedContents = value;

                try
                {
                    if (SelectedContents != null)
                    {
                        if (!string.IsNullOrEmpty(SelectedContents.Code))
                        {
                            ConentsEnableYn = true;
                            OnPropertyChanged("SelectedContents");
                            OnPropertyChanged("ConentsEnableYn");
                        }
                        else
                        {
                            // An empty code means no contents cover, so any contents value entered
                            // earlier is dropped.
                            ConentsEnableYn = false;
                            PolicyInfo.PolContentsValue = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while updating is swallowed and the new selection stays
                    // stored.
                    ex.ToString();
                }
            }

        }
        /// <summary>
        /// Raises a change notification on every set; step 1 reads it to fill PolJewlerryCoverYn.
        /// </summary>
        public bool SelectedJewlryCvrYN
        {
            get { return selectedJewlryCvrYN; }
            set
            {
                selectedJewlryCvrYN = value;
                OnPropertyChanged("SelectedJewlryCvrYN");
            }
        }
        /// <summary>
        /// Builds a fresh policy and blocks the calling thread until all dropdown lists have
        /// loaded, so the lists are in place before any page binds; a faulted request surfaces here
        /// as an AggregateException from Wait.
        /// </summary>
        public TransHomeViewModel()
        {
            policyInfo = new MobtPolicy();
            Task.Run(async () => {
                await LoadDropdownAsync();
            }).Wait();
            // Amounts start at zero, so step 1 rejects the quote until the user enters an insured
            // value.
            policyInfo.PolContentsValue = 0;
            policyInfo.PolInsuredValue = 0;
            policyInfo.PolJewlerryInsuredValue = 0;
            policyInfo.PolIssDt = DateTime.Now;
            // The dates are set on the policy directly rather than through PolFmDt, so the end
            // date is computed here: one day short of a year from today.
            policyInfo.PolFmDt = DateTime.Now;
            policyInfo.PolToDt = DateTime.Now.AddYears(1).AddDays(-1);
            // Contact details come from the session; step 1 overwrites them from CRM only when
            // Session.UserId is empty.
            policyInfo.PolAssrCivilId = Session.UserId;
            policyInfo.PolAssrMobile = Session.MobileNo;
            policyInfo.PolAssrName = Session.UserName;
            policyInfo.PolAssrEmail = Session.EmailAddress;
            this.SelectedJewlryCvrYN = false;
            // Re-assigning the same end date through the property raises its change notification.
            this.PolToDt = policyInfo.PolToDt;
            // An empty item rather than null, so step 3 rejects it through the empty-code check
            // until a profession is chosen or pre-selected in step 2.
            SelectedProffesion = new DropDownListItem();
            this.DobMaxDate = DateTime.Now.AddYears(-1);
            this.QatarIDMinDate = DateTime.Now.AddDays(1);
            CmdStep1 = new Command(async () =>
            {
                await OnStep1_ClickAsync();
            });
            CmdStep2 = new Command(async () =>
            {
                await OnStep2_ClickAsync();
            });
            CmdStep3 = new Command(async () =>
            {
                await OnStep3_ClickAsync();
            });
            CmdStep4 = new Command(async () =>
            {
                await OnStep4_ClickAsync();
            });
            // MinDate holds the construction time and is not refreshed later.
            MinDate = DateTime.Now;
        }
        #region private methods

        /// <summary>
        /// Fills every dropdown list the wizard pages use; it is called only from the constructor.
        /// </summary>
        private async Task LoadDropdownAsync()
        {
            // Fires eight dropdown requests at once and awaits them together; Task.WhenAll returns
            // results in request order, so result[0] is contents, result[1] jewellery cover and so
            // on down to result[7] for occupations. A response that is missing or not successful
            // leaves its list null, which the list getters turn into an empty list.
            var result = await Task.WhenAll(new List<Task<System.Net.Http.HttpResponseMessage>>
            {
                _httpClient.GetAsync("/api/General/GetDropdownList/HOME_CONTENT"),
                _httpClient.GetAsync("/api/General/GetDropdownList/HOME_JLRY_CVR_YN"),
                _httpClient.GetAsync("/api/General/GetDropdownList/PROP_TYPE"),
                _httpClient.GetAsync("/api/General/GetDropdownList/QT_ZONES"),
                _httpClient.GetAsync("/api/General/GetDropdownList/CITY"),
                _httpClient.GetAsync("/api/General/GetDropdownList/NATIONALITY"),
                _httpClient.GetAsync("/api/General/GetDropdownList/BANK_NAME"),
                _httpClient.GetAsync("/api/General/GetDropdownList/INS_OCCUPATION")
            }.Where(t => t != null));

            //###Home contents dropdown binding
            this.LstContents = (result[0] != null && result[0].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[0]) : null;
            //###Jewlry Cover dropdown binding
            this.LstJewlryCvrYN = (result[1] != null && result[1].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[1]) : null;
            //###Building Type dropdown binding
            this.LstBuildingType = (result[2] != null && result[2].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[2]) : null;
            //###Zone dropdown binding
            this.LstZone = (result[3] != null && result[3].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[3]) : null;
            //###Location dropdown binding
            this.LstLocation = (result[4] != null && result[4].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[4]) : null;
            //###Nationality dropdown binding
            this.LstNationality = (result[5] != null && result[5].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[5]) : null;
            //###Mortage Bank dropdown binding
            this.LstMortageBank = (result[6] != null && result[6].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[6]) : null;
            //##Proffesion
            this.LstProffesion = (result[7] != null && result[7].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[7]) : null;
        }
        /// <summary>
        /// Step 1: looks up the insured by civil ID in CRM, fills gaps in the policy, validates the
        /// values entered, requests a quote and, on success, builds the product list and opens step
        /// 2. Any exception is swallowed, so a failure leaves the user on this page with no
        /// message.
        /// </summary>
        private async Task OnStep1_ClickAsync()
        {
            // The loading dialog is disposed when the using block ends, including on each early
            // return.
            using (var progress = UserDialogs.Instance.Loading("Loading"))
            {
                try
                {
                    //### Get If Data From CRM ###
                    using (var response = await _httpClient.GetAsync("/Api/Policy/GetDataFromCrm/" + policyInfo.PolAssrCivilId))
                    {

                        // A failed CRM call skips the pre-fill, but the step still goes on to
                        // validate and request the quote.
                        if (response.IsSuccessStatusCode)
                        {
                            var result = await response.Content.ReadAsAsync<CrmDataResponse>();
                            if (result != null)
                            {
                                // A blocked ID stops the step before any validation or quote
                                // request.
                                if (result.AssrCivilIdblockYN == "1")
                                {
                                    await Application.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK");
                                    return;
                                }
                                // Contact details from CRM replace the session values only when
                                // Session.UserId is empty.
                                if (string.IsNullOrEmpty(Session.UserId))
                                {
                                    policyInfo.PolAssrName = result.AssrName;
                                    policyInfo.PolAssrEmail = result.AssrEmail;
                                    policyInfo.PolAssrMobile = result.AssrMobile;
                                    policyInfo.polAssrAddr1 = result.AssrAddr1;
                                    policyInfo.PolAssrPobox = result.AssrPobox;
                                }

                                // CRM dates are parsed with the en-GB culture, so a day/month/year
                                // string is read day first.
                                System.Globalization.CultureInfo provider = new System.Globalization.CultureInfo("en-gb");
                                // Birth date, ID expiry and occupation are taken from CRM only if
                                // still empty, so values already on the policy win; an unparsable
                                // date throws and ends the step through the outer catch.
                                if (!policyInfo.PolAssrDob.HasValue)
                                {
                                    policyInfo.PolAssrDob = DateTime.Parse(result.AssrDateOfBirth, provider);
                                }
                                if (!policyInfo.PolAssrQidExpdt.HasValue)
                                {
                                    policyInfo.PolAssrQidExpdt = DateTime.Parse(result.AssrQidExpdt, provider);
                                }
                                if (string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                                {
                                    PolicyInfo.PolAssrProffesion = result.AssrOccupation;
                                }
                            }
                        }

                        // The flag is mapped to the "Y"/"N" code on every attempt, so unticking
                        // jewellery cover clears an earlier "Y".
                        if (SelectedJewlryCvrYN)
                        {
                            policyInfo.PolJewlerryCoverYn = "Y";
                        }
                        else
                        {
                            policyInfo.PolJewlerryCoverYn = "N";
                        }
                        // Checks run in order and the first failure shows its message and stops:
                        // jewellery value when that cover is on, civil ID format, then an insured
                        // value above 0 and at most 10,000,000.
                        if (this.policyInfo.PolJewlerryCoverYn == "Y" && this.PolicyInfo.PolJewlerryInsuredValue <= 0)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransHome", "ValJewelleryValue"));

                            return;
                        }
                        if (Abs.Validations.Validations.IsInvalidCivilId(this.PolicyInfo.PolAssrCivilId))
                        {
                            ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQid"));
                            return;
                        }
                        if (this.PolicyInfo.PolInsuredValue <= 0)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransHome", "valInsuredValueHome"));

                            return;
                        }
                        // The upper bound is inclusive: exactly 10,000,000 passes, 10,000,001 is
                        // rejected.
                        if (this.PolicyInfo.PolInsuredValue > 10000000)
                        {
                            ShowAlert(Localizer.GetLabel("ResTransHome", "Valinsuredvaluelimit"));

                            return;
                        }
                        GetQuoteRequest objQuoteReqInput = new GetQuoteRequest();
                        objQuoteReqInput.PropMobtPolicy = this.policyInfo;
                        if (this.SelectedContents != null)
                        {
                            objQuoteReqInput.PropMobtPolicy.PolMaterialsContents = this.SelectedContents.Code;
                        }
                        // The session's API token travels in PolSessionId, and the line, scheme
                        // and department codes are fixed values for this product.
                        objQuoteReqInput.PropMobtPolicy.PolSessionId = Session.ApiAuthToken;
                        objQuoteReqInput.PropMobtPolicy.PolLobCode = "30";
                        objQuoteReqInput.PropMobtPolicy.PolSchemeCode = "30001";
                        objQuoteReqInput.PropMobtPolicy.PolDeptCode = "30";


                        // Only a 200 response is handled; 404 and any other status fall through
                        // and the user stays on step 1.
                        using (var getquoteresponse = await _httpClient.PostAsJsonAsync("/Api/Policy/GetQuote", objQuoteReqInput))
                        {
                            switch (getquoteresponse.StatusCode)
                            {
                                case HttpStatusCode.OK:
                                    var apiResult = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(getquoteresponse);
                                    // Status 1 marks a successful quote; any other value shows the
                                    // server's message.
                                    if (apiResult.Status == 1)
                                    {
                                        // The request's policy becomes the current one and
                                        // receives the server's Poluid, which step 4 uses to tag
                                        // the image and load the summary.
                                        this.PolicyInfo = objQuoteReqInput.PropMobtPolicy;
                                        this.PolicyInfo.PolUid = apiResult.Data.Poluid;
                                        if (!string.IsNullOrEmpty(apiResult.Data.QuotNo))
                                        {
                                            this.PolicyInfo.PolQuotNo = apiResult.Data.QuotNo;
                                            QuoteNumber = this.PolicyInfo.PolQuotNo;
                                        }
                                        // The product list is rebuilt from scratch on every quote,
                                        // so going back and re-quoting replaces the older
                                        // products.
                                        this.LstSchemeApplProducts.Clear();
                                        foreach (SchemeApplProducts item in apiResult.Data.SchProducts)
                                        {
                                            SchemeApplProductsList objChildProducts = new SchemeApplProductsList();
                                            objChildProducts.ProdCode = item.ProductCode;
                                            objChildProducts.ProductName = item.ProductDesc;
                                            // A missing deductible is shown as "0".
                                            objChildProducts.ProdDeductable = (item.ProdDeductable == null) ? "0" : item.ProdDeductable;
                                            // A product stays ticked when its code matches the
                                            // product already on the policy, so re-quoting after
                                            // step 2 keeps the earlier choice.
                                            objChildProducts.ProdIsChecked = this.PolicyInfo.PolProdCode == item.ProductCode;

                                            objChildProducts.ProductCovers = new ObservableCollection<ProdCover>(item.CoverDetails);
                                            foreach (ProdCover itemCover in objChildProducts.ProductCovers)
                                            {
                                                // Cover flags set each cover's state: BC, DC, IC and
                                                // IB are forced on and locked; OC with a premium
                                                // above 0 is left for the user to toggle, keeping
                                                // whatever selection it came with; everything else
                                                // is forced off and locked. For example an OC cover
                                                // with premium 0 falls to the last branch.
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

                                            this.LstSchemeApplProducts.Add(objChildProducts);
                                        }
                                        // Step 2 gets this same instance, so its selections land
                                        // in this object.
                                        await Application.Current.MainPage.Navigation.PushAsync(new HomeStep2Page(this));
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
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }



        }
        /// <summary>
        /// Step 2: requires exactly one ticked product, copies its code and covers to the policy,
        /// derives a default nationality and pre-selects nationality and profession for step 3.
        /// </summary>
        private async Task OnStep2_ClickAsync()
        {
            using (var progress = UserDialogs.Instance.Loading("Loading"))
            {

                // The inherited NetPremium is stored in both PolNetFcPrem and PolNetLcPrem.
                policyInfo.PolNetFcPrem = NetPremium;
                policyInfo.PolNetLcPrem = NetPremium;
                List<SchemeApplProductsList> lstScAp = LstSchemeApplProducts.Where(x => x.ProdIsChecked == true).ToList();
                // None and several ticked products show the same message; past this check lstScAp
                // holds exactly one item.
                if (lstScAp.Count > 1)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValProdSelect"), "OK");
                    return;
                }
                else if (lstScAp.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValProdSelect"), "OK");
                    return;
                }
                foreach (SchemeApplProductsList item in lstScAp)
                {
                    if (item.ProdIsChecked)
                    {
                        this.CoverDetails = item.ProductCovers;
                        policyInfo.PolProdCode = item.ProdCode;
                    }
                }
                //Code to select  nationality drop down and prof ddl while editing starts
                //Code to select  nationality drop down starts
                if (string.IsNullOrEmpty(PolicyInfo.PolAssrNation))
                {
                    // With no nationality yet, the code defaults to three characters of the civil
                    // ID starting at index 3, e.g. "ABCDEFGHIJK" gives "DEF".
                    PolicyInfo.PolAssrNation = policyInfo.PolAssrCivilId.Substring(3, 3);
                }
                // A code missing from the list leaves the selection null, which step 3 then
                // rejects; a profession is looked up only when one is already on the policy,
                // otherwise the earlier selection stays.
                this.SelectedNationality = LstNationality.FirstOrDefault(c => c.Code == policyInfo.PolAssrNation);
                if (!string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                {
                    this.SelectedProffesion = LstProffesion.FirstOrDefault(c => c.Code == policyInfo.PolAssrProffesion);
                }
                //Code to select  nationality drop down and prof ddl while editing ends
                await Application.Current.MainPage.Navigation.PushAsync(new HomeStep3Page(this));
            }
        }
        /// <summary>
        /// Step 3: checks personal details in a fixed order, stopping at the first gap, then copies
        /// nationality and profession codes to the policy and pre-selects the step 4 dropdowns from
        /// codes already saved.
        /// </summary>
        private async Task OnStep3_ClickAsync()
        {
            using (var progress = UserDialogs.Instance.Loading("Loading"))
            {

                // Messages come from DisplayAlert or ShowAlert depending on the field, and each
                // failed check returns before anything is copied; the ID image is demanded only
                // while EditmodeYn is empty.
                if (string.IsNullOrEmpty(policyInfo.PolAssrName))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValInsuredName"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.PolAssrMobile))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValMobileNumber"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.PolAssrEmail))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValEmailaddress"), "OK");
                    return;
                }
                else if (this.policyInfo.PolFmDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValPolicyStartDt"), "OK");
                    return;
                }
                else if (this.policyInfo.PolToDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValPolicyEndDt"), "OK");
                    return;
                }
                else if (this.policyInfo.PolAssrDob == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValInsrDob"), "OK");
                    return;
                }
                else if (this.policyInfo.PolAssrQidExpdt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyQIDExpDt"), "OK");
                    return;
                }
                else if (SelectedNationality == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }
                else if (string.IsNullOrEmpty(SelectedNationality.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValNationality"));
                    return;
                }
                else if (SelectedProffesion == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }
                else if (string.IsNullOrEmpty(SelectedProffesion.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }
                else if (string.IsNullOrEmpty(vehImg1) && string.IsNullOrEmpty(this.EditmodeYn))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTransHome", "ValQatarIdupload"), "OK");
                    return;
                }


                // Both selections are non-null past the checks above, so their codes always
                // overwrite the policy values.
                if (SelectedNationality != null)
                {
                    policyInfo.PolAssrNation = SelectedNationality.Code;
                }
                if (SelectedProffesion != null)
                {
                    this.PolicyInfo.PolAssrProffesion = SelectedProffesion.Code;
                }
                //Code to select location ,bank name ,building type,zone drop down start
                this.SelectedLocation = LstLocation.FirstOrDefault(c => c.Code == policyInfo.PollLocation);
                // Location, bank, building type and zone lookups leave the selection null when the
                // saved code is absent or unmatched, so a new quote reaches step 4 with nothing
                // pre-selected.
                this.SelectedMortageBank = LstMortageBank.FirstOrDefault(c => c.Code == policyInfo.PolBankName);
                this.SelectedBuildingType = LstBuildingType.FirstOrDefault(c => c.Code == policyInfo.PolBuilddingType);
                this.SelectedZone = LstZone.FirstOrDefault(c => c.Code == policyInfo.PolZone);
                //Code to select location ,bank name ,building type,zone drop down end
                await Application.Current.MainPage.Navigation.PushAsync(new HomeStep4Page(this));
            }
        }
        /// <summary>
        /// Step 4: validates the address fields, writes the chosen codes to the policy, posts the
        /// policy with its covers and any ID image as a saved quote, then builds and opens the
        /// summary page.
        /// </summary>
        private async Task OnStep4_ClickAsync()
        {
            TransHomeSummaryViewModel objSummaryViewModel;
            using (var progress = UserDialogs.Instance.Loading("Loading"))
            {

                // Building type, zone, location, street number and building number are mandatory;
                // the mortgage bank is optional and copied only when one is selected.
                if (SelectedBuildingType == null)
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValBuildingType"));
                    return;
                }
                else if (String.IsNullOrEmpty(SelectedBuildingType.Code))
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValBuildingType"));
                    return;
                }
                else if (SelectedZone == null)
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValZone"));
                    return;
                }
                else if (String.IsNullOrEmpty(SelectedZone.Code))
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValZone"));
                    return;
                }
                else if (SelectedLocation == null)
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValLocation"));
                    return;
                }
                else if (String.IsNullOrEmpty(SelectedLocation.Code))
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValLocation"));
                    return;
                }
                else if (String.IsNullOrEmpty(PolicyInfo.PolStreetNo))
                {
                    ShowAlert(Localizer.GetLabel("ResTransHome", "ValStreetno"));
                    return;
                }
                else if (String.IsNullOrEmpty(PolicyInfo.PolBuildingNo))
                {
                    ShowAlert("Building no is mandatory");
                    return;
                }

                SaveQuoteRequest objSaveQuote = new SaveQuoteRequest();

                //### Code to set BuildingType,Zone,Location code to policy info starts
                if (SelectedBuildingType != null)
                {
                    policyInfo.PolBuilddingType = SelectedBuildingType.Code;
                }
                if (SelectedZone != null)
                {
                    policyInfo.PolZone = SelectedZone.Code;
                }
                if (SelectedLocation != null)
                {
                    policyInfo.PollLocation = SelectedLocation.Code;
                }
                if (SelectedMortageBank != null)
                {
                    policyInfo.PolBankName = SelectedMortageBank.Code;
                }
                //### Code to set BuildingType,Zone,Location code to policy info ends
                objSaveQuote.PropMobtPolicy = policyInfo;

                //###Cover details Starts ###
                objSaveQuote.CoverDetails = new List<ProdCover>(CoverDetails);
                //###Cover details Ends ###

                var lstImages = new List<MobtImages>();
                // The image is sent only when one exists; its file name is a fresh GUID without
                // hyphens plus ".jpeg", and the ref, file type and path values are fixed.
                if (VehImg1 != null)
                {
                    lstImages.Add(new MobtImages
                    {
                        PimgPolUid = this.policyInfo.PolUid,
                        PimgImage = VehImg1,
                        PimgRefNo = "00",
                        PimgFileType = "301",
                        PimgImagePath = "~/Repository/Policy/Home/",
                        PimgDesc = Guid.NewGuid().ToString().Replace("-", String.Empty) + ".jpeg"
                    });
                }
                // An empty image list is still sent when no image was provided.
                objSaveQuote.PropMobtImages = lstImages;
                try
                {
                // Non-200 statuses and exceptions leave the user on step 4 with no message; only a
                // non-1 API status shows the server's text.
                using (var saveQuoteResponse = await _httpClient.PostAsJsonAsync("/Api/Policy/SaveQuoteDetails", objSaveQuote))
                {
                    switch (saveQuoteResponse.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            var apiResult = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(saveQuoteResponse);
                            if (apiResult.Status == 1)
                            {
                                objSummaryViewModel = new TransHomeSummaryViewModel();

                                // Policy details are fetched with the "Q" flag and then loaded,
                                // each blocking until done so the summary view model is filled
                                // before its page is pushed.
                                Task.Run(async () =>
                                {
                                    await objSummaryViewModel.FetchPolicyDetails(policyInfo.PolUid, "Q");
                                }).Wait();

                                Task.Run(async () =>
                                {
                                    await objSummaryViewModel.OnLoadAsync(policyInfo.PolUid);
                                }).Wait();

                                await Application.Current.MainPage.Navigation.PushAsync(new HomeSummaryPage(objSummaryViewModel));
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
                    ex.ToString();
                }
            }



        }
        #endregion
    }
}
