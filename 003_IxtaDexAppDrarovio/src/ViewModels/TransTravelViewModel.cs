/*
 * Drives a travel insurance quote through four screens that all share this one view model and the
 * single MobtPolicy held in policyInfo, which the date properties read and write through. The
 * constructor loads five dropdown lists and blocks until they arrive, and choosing a travel zone
 * reloads the destination list. Step 1 merges CRM data for the insured ID, validates the trip
 * choices and posts a quote request, then rebuilds the product list from the reply. Step 2
 * requires exactly one checked product and keeps its covers, and step 3 validates the insured and
 * creates blank passenger entries. With one traveller step 3 saves at once; otherwise the
 * passenger screen moves through entries with CmdNavPasNext, and CmdSaveMember posts the save,
 * after which a summary view model is loaded and shown.
 */
using Abs.Validations;
using IxtaDex.App.InheritedEntity;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// Each step page is built with this same instance (TravelStep2Page, TravelStep3Page and
    /// TravelStep4Page all get this), so values set on one screen are read on later ones. Giving a
    /// page a different instance between steps would lose the policy, the product choice and the
    /// passenger list.
    /// </summary>
    public class TransTravelViewModel : BaseProductViewModel
    {
        /// <summary>
        /// Any non-empty value relaxes the required uploads and checks. The passport image in step
        /// 3, each passenger's file in CmdNavPasNext and the incomplete-passenger check in step 4
        /// are enforced only while this is null or empty.
        /// </summary>
        public string EditmodeYn { get; set; }
        #region Attributes

        /// <summary>
        /// policy start date
        /// </summary>
        public DateTime? PolFmDt
        {
            // When policyInfo is null the getter yields default(DateTime) wrapped as a value, not
            // null, so HasValue checks see a date then. The same holds for PolToDt,
            // PolAssrQidExpdt and PolAssrDob.
            get => (policyInfo == null) ? default(DateTime) : policyInfo.PolFmDt;
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolFmDt = value;
                    OnPropertyChanged(nameof(PolFmDt));
                    // PolicyPeriodTrvl is read as a whole number of days and must parse as an int.
                    // The end date is inclusive: a start on day 10 with period "7" gives day 10 +
                    // 7 - 1 = day 16, which is seven calendar days in all.
                    if (!string.IsNullOrEmpty(PolicyInfo.PolicyPeriodTrvl))
                    {
                        PolToDt = PolFmDt.Value.AddDays(int.Parse(PolicyInfo.PolicyPeriodTrvl)).AddDays(-1);
                        OnPropertyChanged(nameof(PolToDt));
                    }
                }
            }
        }

        /// <summary>
        /// Policy end date
        /// </summary>
        public DateTime? PolToDt
        {
            get => (policyInfo == null) ? default(DateTime) : policyInfo.PolToDt;
            set
            {
                // With no policy the value is dropped, but the change notice is still raised, so
                // bound controls re-read the getter's default.
                if (policyInfo != null)
                    policyInfo.PolToDt = value;
                OnPropertyChanged(nameof(PolToDt));
            }
        }

        /// <summary>
        /// Minimum date for policy start date field
        /// </summary>
        public DateTime? MinDate { get; set; }

        /// <summary>
        /// Minimum date for Dob field
        /// </summary>
        public DateTime? DobMinDate { get; set; }

        /// <summary>
        /// vehImg1 and VehImg1 share one store. Step 3 requires vehImg1 to be non-empty outside
        /// edit mode, and step 4 sends VehImg1 as the only image record when it is not null.
        /// Neither raises PropertyChanged.
        /// </summary>
        public string vehImg1 { get; set; }
        public string VehImg1 { get { return vehImg1; } set { vehImg1 = value; } }

        private List<DropDownListItem> lstProffesion;

        public List<DropDownListItem> LstProffesion
        {
            // Returns a fresh empty list while the field is null, which is what LoadDropdownAsync
            // leaves after a failed request, so lookups with FirstOrDefault find nothing instead
            // of failing. Items added to that returned list are not kept. The other dropdown list
            // properties below behave the same way.
            get { return lstProffesion ?? new List<DropDownListItem>(); }
            set { lstProffesion = value; }
        }

        private DropDownListItem selectedProffesion;

        public DropDownListItem SelectedProffesion
        {
            get { return selectedProffesion; }
            // Starts as an empty item from the constructor. Step 2 replaces it from
            // PolAssrProffesion when that is set, and step 3 rejects it while its Code is empty.
            set { selectedProffesion = value; OnPropertyChanged(nameof(SelectedProffesion)); }
        }

        /// <summary>
        /// Policy Ass QID Expiry date
        /// </summary>
        public DateTime? PolAssrQidExpdt
        {
            get => (policyInfo == null) ? default(DateTime) : policyInfo.PolAssrQidExpdt;
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolAssrQidExpdt = value;
                }
                OnPropertyChanged(nameof(PolAssrQidExpdt));
            }
        }

        /// <summary>
        /// Insured Date of birth
        /// </summary>
        public DateTime? PolAssrDob
        {
            get => (policyInfo == null) ? default(DateTime) : policyInfo.PolAssrDob;
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolAssrDob = value;
                }
                OnPropertyChanged(nameof(PolAssrDob));
            }
        }

        /// <summary>
        /// Minimum date for QID Expiry Date
        /// </summary>
        public DateTime? QatarIDMinDate { get; set; }

        /// <summary>
        /// Maximum date for Dob field
        /// </summary>
        public DateTime? DobMaxDate { get; set; }

        public string pLobCode { get; set; }
        public string pLob { get; set; }

        private int passengerIndex;

        /// <summary>
        /// Index into PassengerInfo of the entry the passenger screen shows. NavigateStep only
        /// moves it forward and stops at the last entry.
        /// </summary>
        public int PassengerIndex
        {
            get { return passengerIndex; }
            set { passengerIndex = value; OnPropertyChanged(nameof(PassengerIndex)); }
        }

        /// <summary>
        /// The one policy record that every step fills in. PolicyInfo's setter raises no change
        /// notice, but step 1 assigns back the same object it already holds, so bindings keep
        /// pointing at it.
        /// </summary>
        private MobtPolicy policyInfo;

        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set { policyInfo = value; }
        }

        public string CurrentPassenger { get; set; }
        /// <summary>
        /// Reads the traveller count straight from the policy, so it follows whatever value step 1
        /// posted for PolNoTravellers.
        /// </summary>
        public int AdultCount { get { return PolicyInfo.PolNoTravellers; } }

        /// <summary>
        /// Entries for travellers other than the insured. They are created in step 3 and mapped to
        /// MobtPassenger records in step 4.
        /// </summary>
        public ObservableCollection<PassengerEntity> PassengerInfo { get; set; }

        /// <summary>
        /// When set, step 3 copies its items into PassengerInfo and creates no new entries, so the
        /// passenger count is taken as it is.
        /// </summary>
        public List<PassengerEntity> PassengerSummary { get; set; }

        public ICommand CmdSaveMember { get; set; }

        public ICommand CmdStep1 { get; set; }

        public ICommand CmdStep2 { get; protected set; }
        public ICommand CmdStep3 { get; protected set; }
        public ICommand CmdNavPasNext { get; protected set; }

        /// <summary>
        /// Filled only when a quote reply carries a non-empty number; otherwise it keeps its
        /// previous value.
        /// </summary>
        public string QuoteNumber { get; set; }

        private List<DropDownListItem> lstTrvZone;

        public List<DropDownListItem> LstTrvZone
        {
            get { return lstTrvZone ?? new List<DropDownListItem>(); }
            set { lstTrvZone = value; }
        }

        private List<DropDownListItem> lstNationality;

        public List<DropDownListItem> LstNationality
        {
            get { return lstNationality ?? new List<DropDownListItem>(); }
            set { lstNationality = value; }
        }

        private List<DropDownListItem> lstRelationship;

        public List<DropDownListItem> LstRelationship
        {
            get { return lstRelationship ?? new List<DropDownListItem>(); }
            set { lstRelationship = value; }
        }

        private List<DropDownListItem> lstDestination;

        public List<DropDownListItem> LstDestination
        {
            get { return lstDestination ?? new List<DropDownListItem>(); }
            set { lstDestination = value; }
        }

        private List<DropDownListItem> lstPolPeriod;

        public List<DropDownListItem> LstPolPeriod
        {
            get { return lstPolPeriod ?? new List<DropDownListItem>(); }
            set { lstPolPeriod = value; }
        }

        private DropDownListItem selectedDestination;

        public DropDownListItem SelectedDestination
        {
            get { return selectedDestination; }
            set { selectedDestination = value; OnPropertyChanged(nameof(SelectedDestination)); }
        }

        private DropDownListItem selectedPolPeriod;

        /// <summary>
        /// Assigning null does nothing else, not even a change notice. Otherwise a missing start
        /// date becomes now, and the end date is recomputed from the PolicyPeriodTrvl already on
        /// the policy. Step 1 copies that value from this selection's Code, so a new choice shows
        /// in PolToDt only after step 1 has stored it.
        /// </summary>
        public DropDownListItem SelectedPolPeriod
        {
            get { return selectedPolPeriod; }
            set
            {
                selectedPolPeriod = value;
                if (SelectedPolPeriod != null)
                {
                    if (!PolFmDt.HasValue)
                    {
                        PolFmDt = DateTime.Now;
                        OnPropertyChanged(nameof(PolFmDt));
                    }
                    if (policyInfo != null && !string.IsNullOrEmpty(PolicyInfo.PolicyPeriodTrvl))
                    {
                        PolToDt = PolFmDt.Value.AddDays(int.Parse(PolicyInfo.PolicyPeriodTrvl)).AddDays(-1);
                    }
                    OnPropertyChanged(nameof(SelectedPolPeriod));
                    OnPropertyChanged(nameof(PolToDt));
                }
            }
        }

        /// <summary>
        /// Sent by step 1 as "Y" or "N" in PolTrvSportsActivityYn.
        /// </summary>
        public bool SportsActivityYn { get; set; }

        /// <summary>
        /// Cover details
        /// </summary>
        public ObservableCollection<ProdCover> CoverDetails { get; set; }

        /// <summary>
        /// Nationality
        /// </summary>
        private DropDownListItem selectedNationality;

        public DropDownListItem SelectedNationality
        {
            get { return selectedNationality; }
            set { selectedNationality = value; OnPropertyChanged(nameof(SelectedNationality)); }
        }

        private DropDownListItem selTrvZone;

        public DropDownListItem SelTrvZone
        {
            get { return selTrvZone; }
            set
            {
                selTrvZone = value;
                // Each assignment queues a fetch of the destinations for the new zone code. The
                // constructor's empty item has no code, so no request is made at construction.
                Device.BeginInvokeOnMainThread(async () =>
                {
                try
                {
                    if (SelTrvZone != null && !string.IsNullOrEmpty(SelTrvZone.Code))
                    {
                        using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
                        {
                            // The request is awaited on the main thread, so the setter returns
                            // before the network call finishes.
                            var result = await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(await _httpClient.GetAsync("/api/General/GetDropdownList/TRVL_CNTRY_VISIT/" + value.Code));
                            // The selection is cleared before the list is swapped, so it never
                            // points at an item from the previous zone's list. It is restored only
                            // when PolDestinations matches a code in the new list.
                            SelectedDestination = null;
                            LstDestination = result;
                            OnPropertyChanged(nameof(LstDestination));
                            if (!string.IsNullOrEmpty(PolicyInfo.PolDestinations))
                            {
                                SelectedDestination = LstDestination.FirstOrDefault(c => c.Code == PolicyInfo.PolDestinations);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
                });
            }
        }

        #endregion Attributes

        #region Constructor

        public TransTravelViewModel()
        {
            policyInfo = new MobtPolicy();
            PassengerIndex = 0;
            CmdStep3 = new Command(onCmdStep3Async);
            PassengerInfo = new ObservableCollection<PassengerEntity>();
            // Selections start as empty items rather than null, so steps 1 and 3 can read .Code
            // without a null check, and string.IsNullOrEmpty decides whether a choice was made.
            SelectedDestination = new DropDownListItem();
            SelTrvZone = new DropDownListItem();
            SelectedPolPeriod = new DropDownListItem();
            SelectedProffesion = new DropDownListItem();
            policyInfo = new MobtPolicy();
            policyInfo.PolContentsValue = 0;
            policyInfo.PolInsuredValue = 0;
            policyInfo.PolJewlerryInsuredValue = 0;
            policyInfo.PolIssDt = DateTime.Now;
            policyInfo.PolFmDt = DateTime.Now;
            // The insured's ID, mobile, name and email start from the session. Step 1 overwrites
            // name, email, mobile, address and PO box from CRM only when the session has no user
            // ID, so logged-in values are kept.
            policyInfo.PolAssrCivilId = IxtaDex.Helpers.Session.UserId;
            policyInfo.PolAssrMobile = IxtaDex.Helpers.Session.MobileNo;
            policyInfo.PolAssrName = IxtaDex.Helpers.Session.UserName;
            policyInfo.PolAssrEmail = IxtaDex.Helpers.Session.EmailAddress;
            // Picker limits: the start date can't be earlier than now, and the DOB must fall
            // between 75 and 18 years back from now. The QID expiry must be at least one day
            // ahead. All are computed once here, so they stay fixed from construction on.
            MinDate = DateTime.Now;
            DobMaxDate = DateTime.Now.AddYears(-18);
            DobMinDate = DateTime.Now.AddYears(-75);
            QatarIDMinDate = DateTime.Now.AddDays(1);
            CmdStep1 = new Command(async () =>
            {
                await OnStep1_ClickAsync();
            });
            CmdStep2 = new Command(async () =>
            {
                await OnStep2_ClickAsync();
            });
            CmdSaveMember = new Command(async () =>
            {
                await OnStep4_ClickAsync();
            });
            CmdNavPasNext = new Command<PassengerEntity>(async (PassengerEntity x) =>
            {
                await OnCmdNavPasNext_ClickAsync(x);
            });
            // The constructor blocks on Wait until all five lists arrive or the load throws.
            // Exceptions are caught inside the task, so Wait returns normally and any list not yet
            // assigned stays null.
            Task.Run(async () =>
            {
                try
                {
                    await LoadDropdownAsync();
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }).Wait();
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Checks run in order, and the first failure shows its alert and returns: file upload
        /// outside edit mode, then a passport number of letters and digits only, then the QID. An
        /// invalid entry shows its lstError items joined by commas, so ["Name", "Dob"] becomes
        /// "Name,Dob".
        /// </summary>
        private async Task OnCmdNavPasNext_ClickAsync(PassengerEntity pPassengerEntity)
        {
            if (pPassengerEntity.IsValid == true)
            {
                if (string.IsNullOrEmpty(pPassengerEntity.PasQatarIDFileUpload) && string.IsNullOrEmpty(this.EditmodeYn))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassport"), "OK");

                    return;
                }
                if (!pPassengerEntity.PasPassportNo.HasOnlyAlphaNum())
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassportNovalid"), "OK");

                    return;
                }
                if (!pPassengerEntity.PasQid.HasOnlyAlphaNum())
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "validQatarID"), "OK");

                    return;
                }
                // Each valid entry moves the screen to the next passenger; on the last entry the
                // index stays where it is.
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
                {
                    await Task.Run(() =>
                    {
                        NavigateStep();
                    });
                }
            }
            else
            {
                string errorMsg = string.Join(",", pPassengerEntity.lstError);
                ShowAlert(errorMsg);
            }
        }

        private void NavigateStep()
        {
            // With 3 entries the indexes run 0, 1 and 2. At index 2 the test 2 < 2 fails and
            // nothing changes.
            if (PassengerIndex < PassengerInfo.Count - 1)
            {
                PassengerIndex = PassengerIndex + 1;
            }
        }

        /// <summary>
        /// Copies NetPremium into both premium fields and requires exactly one checked product. It
        /// keeps that product's covers in CoverDetails for the save request and its code in
        /// PolProdCode, then preselects nationality and profession for step 3.
        /// </summary>
        private async Task OnStep2_ClickAsync()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                policyInfo.PolNetFcPrem = NetPremium;
                policyInfo.PolNetLcPrem = NetPremium;

                var selectedProduct = LstSchemeApplProducts.Where(x => x.ProdIsChecked).ToList();
                // Zero checked products and several checked products get the same message. Only a
                // count of exactly one goes on, so the loop below assigns once.
                if (selectedProduct.Count > 1)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValProdSelect"), "OK");
                    return;
                }
                else if (selectedProduct.Count == 0)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValProdSelect"), "OK");
                    return;
                }
                else
                {
                    foreach (var item in selectedProduct)
                    {
                        if (item.ProdIsChecked)
                        {
                            CoverDetails = item.ProductCovers;
                            policyInfo.PolProdCode = item.ProdCode;
                        }
                    }
                }

                if (string.IsNullOrEmpty(PolicyInfo.PolAssrNation))
                {
                    // With no nationality yet, it is taken from the zero-based characters 3 to 5
                    // of the insured ID; an ID "ABCDEFGHIJK" gives "DEF". The ID needs at least
                    // six characters here. If the nationality list has no match,
                    // SelectedNationality is left null, which step 3 rejects.
                    PolicyInfo.PolAssrNation = policyInfo.PolAssrCivilId.Substring(3, 3);
                }

                SelectedNationality = LstNationality.FirstOrDefault(c => c.Code == policyInfo.PolAssrNation);

                if (!string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                {
                    SelectedProffesion = LstProffesion.FirstOrDefault(c => c.Code == policyInfo.PolAssrProffesion);
                }




                await App.Current.MainPage.Navigation.PushAsync(new TravelStep3Page(this));
            }
        }

        /// <summary>
        /// The five requests run in parallel, and WhenAll returns results in array order, so
        /// indexes 0 to 4 map to zones, periods, nationalities, relationships and occupations. A
        /// response without a success status leaves its list null, which the property getters turn
        /// into an empty list.
        /// </summary>
        private async Task LoadDropdownAsync()
        {
            var result = await Task.WhenAll(new[] { _httpClient.GetAsync("/api/General/GetDropdownList/TRAVEL_ZONES"), _httpClient.GetAsync("/api/General/GetDropdownList/POL_PERIOD"), _httpClient.GetAsync("/api/General/GetDropdownList/NATIONALITY"), _httpClient.GetAsync("/api/General/GetDropdownList/RELATION_SHIP"), _httpClient.GetAsync("/api/General/GetDropdownList/INS_OCCUPATION") }.Where(t => t != null));
            LstTrvZone = (result[0] != null && result[0].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[0]) : null;
            LstPolPeriod = (result[1] != null && result[1].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[1]) : null;
            LstNationality = (result[2] != null && result[2].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[2]) : null;
            LstRelationship = (result[3] != null && result[3].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[3]) : null;
            LstProffesion = (result[4] != null && result[4].IsSuccessStatusCode) ? await JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(result[4]) : null;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure with its message: name, DOB, mobile,
        /// email, start and end dates, passport number, passport image outside edit mode, address,
        /// passport characters, QID expiry, nationality and profession. A null selection and one
        /// with an empty Code give the same message.
        /// </summary>
        private async void onCmdStep3Async(object obj)
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                if (string.IsNullOrEmpty(policyInfo.PolAssrName))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValInsuredName"), "OK");
                    return;
                }
                else if (!policyInfo.PolAssrDob.HasValue)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValInsrDob"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.PolAssrMobile))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValMobileNumber"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.PolAssrEmail))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValEmailaddress"), "OK");
                    return;
                }
                else if (!policyInfo.PolFmDt.HasValue)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPolicyStartDt"), "OK");
                    return;
                }
                else if (!policyInfo.PolToDt.HasValue)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPolicyEndDt"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.PolWorkersPassportNo))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassportNo"), "OK");
                    return;
                }
                else if (string.IsNullOrEmpty(vehImg1) && string.IsNullOrEmpty(this.EditmodeYn))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassport"), "OK");

                    return;
                }
                else if (string.IsNullOrEmpty(policyInfo.polAssrAddr1))
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPlaceofliving"), "OK");

                    return;
                }
                else if (!policyInfo.PolWorkersPassportNo.HasOnlyAlphaNum())
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassportNovalid"), "OK");

                    return;
                }
                else if (!policyInfo.PolAssrQidExpdt.HasValue)
                {
                    await App.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyQIDExpDt"), "OK");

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
                if (SelectedProffesion == null)
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;
                }
                else if (string.IsNullOrEmpty(SelectedProffesion.Code))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValProffesion"));
                    return;

                }


                // A PassengerSummary replaces PassengerInfo as a whole and skips the loop below,
                // so returning to this step with a summary keeps those passengers.
                List<PassengerEntity> passengers = new List<PassengerEntity>();
                if (PassengerSummary != null)
                {
                    passengers = PassengerSummary;
                    if (passengers != null)
                    {
                        PassengerInfo = new ObservableCollection<PassengerEntity>(passengers);
                    }
                }

                // The insured counts as one traveller, so only PolNoTravellers - 1 entries are
                // needed. The loop starts at the current count to add just the missing ones. With
                // 4 travellers and one existing entry, i runs 1 and 2 and adds serials 3 and 4;
                // with 1 traveller no entry is made.
                int length = policyInfo.PolNoTravellers - 1;
                if (SelectedNationality != null)
                {
                    policyInfo.PolAssrNation = SelectedNationality.Code;


                }
                if (SelectedProffesion != null)
                {
                    PolicyInfo.PolAssrProffesion = SelectedProffesion.Code;

                }
                if (PassengerSummary == null)
                {
                    for (int i = PassengerInfo == null ? 0 : PassengerInfo.Count; i < length; i++)
                    {
                        if (PassengerInfo == null)
                        {
                            PassengerInfo = new ObservableCollection<PassengerEntity>();
                        }

                        PassengerEntity passenger = new PassengerEntity();

                        passenger.LstRelationShip = LstRelationship;
                        passenger.LstNationality = LstNationality;
                        // New passengers may be born between 75 years ago and today, and the
                        // picker starts at 70 years back.
                        passenger.DobMaxDate = DateTime.Now;
                        passenger.DobMinDate = DateTime.Now.AddYears(-75);
                        passenger.PasDob = DateTime.Now.AddYears(-70);
                        passenger.PasSrl = i + 2;
                        PassengerInfo.Add(passenger);
                    }
                }
                //If Travelers is more than one then go to passenger screen else hit save and continue API and go to summary screen
                if (PolicyInfo.PolNoTravellers != 1)
                {
                    await App.Current.MainPage.Navigation.PushAsync(new TravelStep4Page(this));
                }
                else
                {
                    await OnStep4_ClickAsync();
                }
            }
        }

        /// <summary>
        /// Fills in the nationality and profession codes, then appends one new entry for each
        /// traveller beyond the current PassengerInfo count, checking each in turn and stopping at
        /// the first missing field. With 3 travellers and 1 entry, length is 2 and the serials are
        /// 1 and 2. When all pass, MainPage is replaced by a new NavigationPage, so the back stack
        /// starts over at the passenger page.
        /// </summary>
        private void onCmdSaveMember(object obj)
        {
            if (SelectedNationality != null)
            {
                policyInfo.PolAssrNation = SelectedNationality.Code;
            }
            if (SelectedProffesion != null)
            {
                PolicyInfo.PolAssrProffesion = SelectedProffesion.Code;

            }
            int length = policyInfo.PolNoTravellers - PassengerInfo.Count;
            for (int i = 0; i < length; i++)
            {
                PassengerEntity passenger = new PassengerEntity();

                passenger.LstRelationShip = LstRelationship;
                passenger.LstNationality = LstNationality;
                if (string.IsNullOrEmpty(passenger.PasName))
                {

                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValTravellerName"), "OK");

                    return;
                }

                if (Validations.IsInvalidCivilId(passenger.PasQid))
                {
                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValQid"), "OK");

                    return;
                }
                else if (string.IsNullOrEmpty(passenger.PasRelationship))
                {

                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValRelationship"), "OK");

                    return;
                }
                else if (string.IsNullOrEmpty(passenger.PasGender))
                {

                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValGender"), "OK");

                    return;
                }
                else if (passenger.PasDob == null)
                {

                    ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValPassengerDOB"));
                    return;
                }
                else if (string.IsNullOrEmpty(passenger.PasNationality))
                {

                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValNationality"), "OK");

                    return;
                }
                else if (string.IsNullOrEmpty(passenger.PasPassportNo))
                {
                    Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResTravelPolicy", "ValPassportNo"), "OK");

                    return;
                }

                passenger.PasSrl = i + 1;
                PassengerInfo.Add(passenger);
            }

            Application.Current.MainPage = new NavigationPage(new TravelStep4Page(this));
        }

        /// <summary>
        /// Posts the whole quote: the shared policy, a copy of CoverDetails, the passengers and at
        /// most one image. CoverDetails is set only in step 2, so this path expects step 2 to have
        /// run before it.
        /// </summary>
        private async Task OnStep4_ClickAsync()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {

                SaveQuoteRequest saveRequest = new SaveQuoteRequest();
                saveRequest.PropMobtPolicy = policyInfo;
                saveRequest.CoverDetails = new List<ProdCover>(CoverDetails);
                // A missing nationality or relationship selection is sent as "0", which the check
                // below treats as incomplete.
                var passengerList = PassengerInfo.Select(pro => new MobtPassenger
                {
                    PasQatarIDFileUpload = pro.PasQatarIDFileUpload,
                    PasName = pro.PasName,
                    PasGender = pro.PasGender,
                    PasDob = pro.PasDob,
                    PasNationality = pro.SelectedNationality == null ? "0" : pro.SelectedNationality.Code,
                    PasPassportNo = pro.PasPassportNo,
                    PasQid = pro.PasQid,
                    PasRelationship = pro.SelectedRelation == null ? "0" : pro.SelectedRelation.Code,
                    PasSrl = pro.PasSrl
                });
                saveRequest.PropMobtPassenger = passengerList.ToList();
                MobtPassenger passenger = new MobtPassenger();
                // The first passenger with any required value missing or set to "0" blocks the
                // save, but only outside edit mode and with more than one traveller. With a single
                // traveller the passenger list is empty anyway.
                passenger = saveRequest.PropMobtPassenger.Where(p => p.PasQid == null ||
                                                            p.PasPassportNo == null ||
                                                            p.PasNationality == "0" ||
                                                            p.PasRelationship == "0" ||
                                                            p.PasName == null ||
                                                            p.PasDob == null ||
                                                            p.PasQatarIDFileUpload == null).FirstOrDefault();


                if (string.IsNullOrEmpty(this.EditmodeYn) && passenger != null && policyInfo.PolNoTravellers > 1)
                {
                    ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValPassInfo"));
                    return;
                }

                List<MobtImages> lstImages = new List<MobtImages>();
                if (VehImg1 != null)
                {
                    // The stored file name is a new GUID with its hyphens removed, 32 hex digits,
                    // plus ".jpeg", so repeated saves don't reuse a name.
                    lstImages.Add(new MobtImages
                    {
                        PimgPolUid = policyInfo.PolUid,
                        PimgImage = VehImg1,
                        PimgRefNo = "00",
                        PimgFileType = "401",
                        PimgImagePath = "~/Repository/Policy/Travel/",
                        PimgDesc = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpeg",

                    });
                }
                saveRequest.PropMobtImages = lstImages;


                using var request = await _httpClient.PostAsJsonAsync("/Api/Policy/SaveQuoteDetails", saveRequest);
                // Only a 200 reply is acted on; 404 and every other status leave the user on this
                // screen with no message. On Status 1 the summary view model first fetches the
                // policy by PolUid with "Q" and then loads, each call blocking in turn, before its
                // page is pushed. Any other Status shows the server's StatusMessage.
                switch (request.StatusCode)
                {
                    case HttpStatusCode.OK:
                        ApiResponse<GetQuoteResp> quoteResponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(request);
                        if (quoteResponse.Status == 1)
                        {
                            var objSummaryViewModel = new TransTravelSummaryViewModel();
                            Task.Run(async () =>
                            {
                                await objSummaryViewModel.FetchPolicyDetails(policyInfo.PolUid, "Q");
                            }).Wait();
                            Task.Run(async () =>
                            {
                                await objSummaryViewModel.OnLoadAsync(policyInfo.PolUid);
                            }).Wait();
                            await App.Current.MainPage.Navigation.PushAsync(new TravelSummaryPage(objSummaryViewModel));
                            break;
                        }
                        else
                        {
                            await App.Current.MainPage.DisplayAlert("Error", quoteResponse.StatusMessage, "OK");
                        }
                        break;
                    case HttpStatusCode.NotFound:
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up the insured ID in CRM, then validates zone, destination, period, traveller
        /// count and ID, posts the quote and rebuilds the product list for step 2. A failed CRM
        /// request is skipped, and the checks still run with whatever is already filled in.
        /// </summary>
        private async Task OnStep1_ClickAsync()
        {
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                try
                {
                    using var request = await _httpClient.GetAsync("/Api/Policy/GetDataFromCrm/" + policyInfo.PolAssrCivilId);
                    if (request.IsSuccessStatusCode)
                    {
                        CrmDataResponse crmResponse = await request.Content.ReadAsAsync<CrmDataResponse>();
                        if (crmResponse != null)
                        {
                            // A block flag of "1" ends the step before any validation or quote
                            // request.
                            if (crmResponse.AssrCivilIdblockYN == "1")
                            {
                                await App.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK");
                                return;
                            }
                            if (string.IsNullOrEmpty(IxtaDex.Helpers.Session.UserId))
                            {
                                policyInfo.PolAssrName = crmResponse.AssrName;
                                policyInfo.PolAssrEmail = crmResponse.AssrEmail;
                                policyInfo.PolAssrMobile = crmResponse.AssrMobile;
                                policyInfo.polAssrAddr1 = crmResponse.AssrAddr1;
                                policyInfo.PolAssrPobox = crmResponse.AssrPobox;
                            }
                            // CRM dates are parsed as en-GB, with the day before the month. They
                            // fill DOB and QID expiry only when those are still empty, so values
                            // the user set are kept.
                            CultureInfo GB = new CultureInfo("en-gb");
                            if (!policyInfo.PolAssrDob.HasValue)
                            {
                                policyInfo.PolAssrDob = DateTime.Parse(crmResponse.AssrDateOfBirth, GB);
                            }
                            if (!policyInfo.PolAssrQidExpdt.HasValue)
                            {
                                policyInfo.PolAssrQidExpdt = DateTime.Parse(crmResponse.AssrQidExpdt, GB);
                            }
                            if (string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                            {
                                PolicyInfo.PolAssrProffesion = crmResponse.AssrOccupation;
                            }
                        }
                    }
                    // These checks read .Code on the selections, which the constructor makes
                    // non-null. The first empty one shows its message and nothing is posted.
                    if (string.IsNullOrEmpty(SelTrvZone.Code))
                    {
                        ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValTravelZone"));
                        return;
                    }
                    else if (string.IsNullOrEmpty(SelectedDestination.Code))
                    {
                        ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValTravelDest"));
                        return;
                    }
                    else if (string.IsNullOrEmpty(SelectedPolPeriod.Code))
                    {
                        ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValPolPeriod"));
                        return;
                    }
                    else if (policyInfo.PolNoTravellers < 1)
                    {
                        ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValPassCount"));
                        return;
                    }
                    else if (Validations.IsInvalidCivilId(PolicyInfo.PolAssrCivilId))
                    {
                        ShowAlert(Localizer.GetLabel("ResTravelPolicy", "ValQid"));
                        return;
                    }

                    // PropMobtPolicy is the same object as policyInfo, so writing the zone,
                    // destination and period codes here also updates the view model's policy
                    // before the request is sent.
                    GetQuoteRequest objQuoteReqInput = new GetQuoteRequest();
                    objQuoteReqInput.PropMobtPolicy = policyInfo;
                    if (SelTrvZone != null)
                    {
                        objQuoteReqInput.PropMobtPolicy.PolTravelZone = SelTrvZone.Code;
                    }

                    if (SelectedDestination != null)
                    {
                        objQuoteReqInput.PropMobtPolicy.PolDestinations = SelectedDestination.Code;
                    }
                    if (SelectedPolPeriod != null)
                    {
                        objQuoteReqInput.PropMobtPolicy.PolicyPeriodTrvl = SelectedPolPeriod.Code;
                        // The end date is recomputed now that PolicyPeriodTrvl holds the chosen
                        // Code. Setting it through the property also raises the change notice.
                        PolToDt = PolFmDt.Value.AddDays(int.Parse(PolicyInfo.PolicyPeriodTrvl)).AddDays(-1);
                    }

                    if (SportsActivityYn)
                    {
                        objQuoteReqInput.PropMobtPolicy.PolTrvSportsActivityYn = "Y";
                    }
                    else
                    {
                        objQuoteReqInput.PropMobtPolicy.PolTrvSportsActivityYn = "N";
                    }
                    objQuoteReqInput.PropMobtPolicy.PolSessionId = IxtaDex.Helpers.Session.ApiAuthToken;
                    // Fixed codes sent with every quote request, along with the session token set
                    // just above.
                    objQuoteReqInput.PropMobtPolicy.PolLobCode = "40";
                    objQuoteReqInput.PropMobtPolicy.PolSchemeCode = "40002";
                    objQuoteReqInput.PropMobtPolicy.PolDeptCode = "40";

                    using var response = await _httpClient.PostAsJsonAsync("/Api/Policy/GetQuote", objQuoteReqInput);

                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:

                            ApiResponse<GetQuoteResp> quoteResponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>(response);
                            if (quoteResponse.Status == 1)
                            {
                                // Assigns back the same object, then stores the server's policy
                                // UID, which step 4 and the summary use to find the quote.
                                this.PolicyInfo = objQuoteReqInput.PropMobtPolicy;
                                this.PolicyInfo.PolUid = quoteResponse.Data.Poluid;
                                if (!string.IsNullOrEmpty(quoteResponse.Data.QuotNo))
                                {
                                    this.PolicyInfo.PolQuotNo = quoteResponse.Data.QuotNo;
                                    this.QuoteNumber = PolicyInfo.PolQuotNo;
                                }
                                // The list is cleared and refilled in place rather than replaced.
                                // A product is checked only when its code equals the PolProdCode
                                // left from an earlier step 2, so returning to step 1 keeps the
                                // earlier choice.
                                if (LstSchemeApplProducts != null)
                                {
                                    LstSchemeApplProducts.Clear();
                                }
                                foreach (var product in quoteResponse.Data.SchProducts)
                                {
                                    SchemeApplProductsList applProductsList = new SchemeApplProductsList()
                                    {
                                        ProdCode = product.ProductCode,
                                        ProductName = product.ProductDesc,
                                        ProdDeductable = product.ProdDeductable == null ? "0" : product.ProdDeductable,
                                        ProdIsChecked = (this.PolicyInfo.PolProdCode == product.ProductCode) ? true : false
                                    };

                                    applProductsList.ProductCovers = new ObservableCollection<ProdCover>(product.CoverDetails);

                                    foreach (var pcover in applProductsList.ProductCovers)
                                    {
                                        // Covers flagged BC, DC, IC or IB are forced on and
                                        // locked. An OC cover with a positive premium is left for
                                        // the user to toggle and keeps its own selected state, and
                                        // every other cover is locked off. Trim lets flags padded
                                        // with spaces match.
                                        if (pcover.CvrFlag.Trim() == "BC" || pcover.CvrFlag.Trim() == "DC" || pcover.CvrFlag.Trim() == "IC" || pcover.CvrFlag.Trim() == "IB")
                                        {
                                            pcover.CvrIsEnabled = false;
                                            pcover.CvrSelectedYn = "Y";
                                            pcover.SelectedYn = true;
                                        }
                                        else
                                        {
                                            if (pcover.CvrPremFc > 0 && pcover.CvrFlag.Trim() == "OC")
                                            {
                                                pcover.CvrIsEnabled = true;
                                            }
                                            else
                                            {
                                                pcover.CvrIsEnabled = false;
                                                pcover.CvrSelectedYn = "N";
                                                pcover.SelectedYn = false;

                                            }
                                        }
                                    }

                                    LstSchemeApplProducts.Add(applProductsList);

                                }

                                // Pushes the product screen with this instance. On any other
                                // Status the server's message is shown and the user stays on step
                                // 1.
                                await App.Current.MainPage.Navigation.PushAsync(new TravelStep2Page(this));
                                break;
                            }
                            else
                            {
                                await App.Current.MainPage.DisplayAlert("Error", quoteResponse.StatusMessage, "OK");
                            }
                            break;
                        case HttpStatusCode.NotFound:
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception ex)
                {

                    // Any exception, including parse and network errors, is shown to the user,
                    // who stays on step 1.
                    await App.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                }
            }
        }
    }
    #endregion event
}
