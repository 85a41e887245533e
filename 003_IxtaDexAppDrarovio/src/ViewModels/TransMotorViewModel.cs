/*
 * Drives a four-page motor insurance purchase flow in which one view model instance is passed from
 * page to page, so every page reads and writes the same policy, vehicle and dropdown state.
 * MotorLoad must run first: it fills all dropdown lists in parallel and reselects the values
 * already stored on the vehicle. Choosing a make or a model fetches its dependent lists and
 * defaults at once. Each step command validates its page, copies selections into the policy and
 * vehicle objects, then pushes the next page. Step 1 requests a quote and builds the product list,
 * step 2 fixes the chosen product, step 3 checks the insured's details, and step 4 saves the quote
 * with photos and opens the summary.
 */
using Abs.Validations;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.InheritedEntity;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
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
    /// The same instance is handed to MotorStep2_NewPage, MotorStep3Page and MotorStep4Page, so
    /// values entered on one page are still present when a later step command runs.
    /// </summary>
    public class TransMotorViewModel : BaseProductViewModel
    {
        #region Constructor

        /// <summary>
        /// Used with an existing policy and vehicle: the displayed premium starts from the stored
        /// local net premium, and the vehicle is passed into a new VehicleEntity. Every selection
        /// starts as an empty item rather than null, so the step commands can read .Code before the
        /// user picks anything and get a validation message instead of an exception.
        /// </summary>
        public TransMotorViewModel(MobtPolicy objPolicy, MobtVehicle objVehcile)
        {
            PolicyInfo = objPolicy;
            NetPremium = objPolicy.PolNetLcPrem;
            VehInfo = new VehicleEntity(objVehcile);
            SelectedVehMake = new DropDownListItem();
            SelectedVehManfYear = new DropDownListItem();
            SelectedVehNoOfCylinder = new DropDownListItem();
            SelectedVehModel = new DropDownListItem();
            SelectedVehPlateType = new DropDownListItem();
            SelectedBodyType = new DropDownListItem();
            SelectedNationality = new DropDownListItem();
            SelectedVehicleColor = new DropDownListItem();
            SelectedVehNoDoors = new DropDownListItem();
            SelectedMortageBank = new DropDownListItem();
            SelectedVehEngineCapacity = new DropDownListItem();
            SelectedProffesion = new DropDownListItem();
             // Each command runs its handler through an async lambda passed as an Action, so a
             // handler's exception that is not caught inside it is not returned to the caller.
             CmdStep1 = new Command(async () =>  await OnStep1_ClickAsync());
            CmdStep2 = new Command(async () =>  await OnStep2_ClickAsync());
            CmdStep3 = new Command(async () =>  await OnStep3_ClickAsync());
            CmdStep4 = new Command(async () =>  await OnStep4_ClickAsync());
            // Defaults to N, which is non-empty, so MotorLoad later sets bikeinsurance to false;
            // only the value Y makes the make selection load bike models instead of car models.
            if (string.IsNullOrEmpty(isBikePolicy))
            {
                isBikePolicy = "N";
            }

            // With N, OnStep3 no longer demands the fifth image, because that check fires only
            // when EditmodeYn is null or empty; OnStep4 compares against Y, so there N still
            // counts as not editing.
            if (string.IsNullOrEmpty(EditmodeYn))
            {
                EditmodeYn = "N";
            }

        }

        /// <summary>
        /// Used for a new quote: it builds a blank policy with zero premiums, cover starting now,
        /// and insured details taken from the session. The backing fields are written directly, so
        /// none of these assignments raise change notifications.
        /// </summary>
        public TransMotorViewModel()
        {
            policyInfo = new MobtPolicy();
            vehInfo = new VehicleEntity();

            policyInfo.PolNetFcPrem = 0;
            policyInfo.PolNetLcPrem = 0;
            policyInfo.PolNetPremFcVat = 0;
            policyInfo.PolNetPremLcVat = 0;
            policyInfo.PolIssDt = DateTime.Now;
            policyInfo.PolFmDt = DateTime.Now;
            // The end date is the day before the one-year anniversary, e.g. a start on day 15 of a
            // month ends on day 14 of that month a year later; the PolFmDt setter applies the same
            // rule through AddMonths(12).
            policyInfo.PolToDt = DateTime.Now.AddYears(1).AddDays(-1);
            // The civil ID defaults to the session user id. OnStep1 validates it and uses it for
            // the CRM lookup, and OnStep2 can derive the nationality code from it.
            policyInfo.PolAssrCivilId = Session.UserId;
            policyInfo.PolAssrMobile = Session.MobileNo;

            policyInfo.PolAssrName = Session.UserName;
            policyInfo.PolAssrEmail = Session.EmailAddress;

            SelectedVehMake = new DropDownListItem();
            SelectedVehManfYear = new DropDownListItem();
            SelectedVehNoOfCylinder = new DropDownListItem();
            SelectedVehModel = new DropDownListItem();
            SelectedVehPlateType = new DropDownListItem();
            SelectedBodyType = new DropDownListItem();
            SelectedNationality = new DropDownListItem();
            SelectedVehicleColor = new DropDownListItem();
            SelectedVehNoDoors = new DropDownListItem();
            SelectedMortageBank = new DropDownListItem();
            SelectedVehEngineCapacity = new DropDownListItem();
            SelectedProffesion = new DropDownListItem();
            CmdStep1 = new Command(async () => await OnStep1_ClickAsync());
            CmdStep2 = new Command(async () => await OnStep2_ClickAsync());
            CmdStep3 = new Command(async () => await OnStep3_ClickAsync());
            CmdStep4 = new Command(async () => await OnStep4_ClickAsync());

            // Values exposed for binding as date limits, all taken from the device clock at
            // construction: MinDate is now, QatarIDMinDate is tomorrow and DobMaxDate is
            // yesterday.
            MinDate = DateTime.Now;
            QatarIDMinDate = DateTime.Now.AddDays(1);
            DobMaxDate = DateTime.Now.AddDays(-1);

            
            // isBikePolicy has no initializer and this constructor never sets it, so at this point
            // it is null and bikeinsurance becomes true. MotorLoad runs the same test again later.
            if (!string.IsNullOrEmpty(isBikePolicy))
            {
                bikeinsurance = false;
            }
            else
            {
                bikeinsurance = true;
               
            }
            OnPropertyChanged("bikeinsurance");
        }

        #endregion

        #region Props

        private string vehVal;
        public string VehVal
        {
            get { return vehVal; }
            set { vehVal = value; }
        }

        public string VehicleMakeDisplaytext { get; set; }
        /// <summary>
        /// Each photo lives in a public lowercase auto-property and is exposed again through a
        /// capitalised wrapper, so both names read and write the same value. OnStep4 uploads
        /// vehImg1 to vehImg4, and OnStep3 checks VehImg5.
        /// </summary>
        public string vehImg1 { get; set; }
        public string VehImg1
        {
            get { return vehImg1; }
            set { vehImg1 = value; }
        }

        public string vehImg2 { get; set; }
        public string VehImg2
        {
            get { return vehImg2; }
            set { vehImg2 = value; }
        }

        public string vehImg3 { get; set; }
        public string VehImg3
        {
            get { return vehImg3; }
            set { vehImg3 = value; }
        }

        public string vehImg4 { get; set; }
        public string VehImg4
        {
            get { return vehImg4; }
            set { vehImg4 = value; }
        }

        public string vehImg5 { get; set; }
        public string VehImg5
        {
            get { return vehImg5; }
            set { vehImg5 = value; }
        }

        /// <summary>
        /// Covers of the product chosen in OnStep2. OnStep4 copies them into the save request, so
        /// they must be set before step 4 runs.
        /// </summary>
        public ObservableCollection<ProdCover> CoverDetails { get; set; }
        /// <summary>
        /// Set in OnStep1 only when the quote response carries a non-empty quote number.
        /// </summary>
        public string QuoteNumber { get; set; }

        //DOB validation
        public DateTime? DobMaxDate { get; set; }

        /// <summary>
        /// Compared with Y in OnStep4 but only tested for emptiness in OnStep3, so N and null
        /// behave differently in step 3 and the same in step 4.
        /// </summary>
        public string EditmodeYn { get; set; }
        public ICommand CmdStep2 { get; protected set; }

        public ICommand CmdStep3 { get; protected set; }

        public DateTime? SelecectedFmDate { get; set; }

        public DateTime? SelecectedToDate { get; set; }

        #region for Step 3

        /// <summary>
        /// Like every list property here, a null backing field reads as a new empty list.
        /// FirstOrDefault lookups after a failed load therefore return null instead of throwing,
        /// and items added to such a returned list are not kept.
        /// </summary>
        private List<DropDownListItem> lstNationality;
        public List<DropDownListItem> LstNationality
        {
            get { if (lstNationality != null) { return lstNationality; } return new List<DropDownListItem>(); }
            set { lstNationality = value; }
        }

        private DropDownListItem selectedNationality;
        /// <summary>
        /// Setting this raises PropertyChanged. SelectedVehicleColor, SelectedVehNoDoors,
        /// SelectedVehEngineCapacity, SelectedMortageBank and the step-1 selections do not, so the
        /// view sees their changes only when other code raises the notification by name.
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

        public ICommand CmdStep4 { get; protected set; }

        private List<DropDownListItem> lstVehicleColor;
        public List<DropDownListItem> LstVehicleColor
        {
            get
            {
                if (lstVehicleColor != null)
                { return lstVehicleColor; }
                else
                { return new List<DropDownListItem>(); }
            }
            set
            {
                lstVehicleColor = value;
            }
        }
        private List<DropDownListItem> lstVehNoDoors;
        public List<DropDownListItem> LstVehNoDoors
        {
            get
            {
                if (lstVehNoDoors != null)
                {
                    return lstVehNoDoors;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehNoDoors = value;
            }
        }

        private List<DropDownListItem> lstVehEngineCapacity;
        public List<DropDownListItem> LstVehEngineCapacity
        {
            get
            {
                if (lstVehEngineCapacity != null)
                {
                    return lstVehEngineCapacity;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehEngineCapacity = value;
            }
        }

        private List<DropDownListItem> lstProffesion;
        public List<DropDownListItem> LstProffesion
        {
            get
            {
                if (lstProffesion != null)
                {
                    return lstProffesion;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstProffesion = value;
            }
        }

        //LstMortageBank
        private List<DropDownListItem> lstMortageBank;
        public List<DropDownListItem> LstMortageBank
        {
            get
            {
                if (lstMortageBank != null)
                {
                    return lstMortageBank;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstMortageBank = value;
            }
        }

        #region DropDown

        private DropDownListItem selectedVehicleColor;
        public DropDownListItem SelectedVehicleColor
        {
            get { return selectedVehicleColor; }
            set
            {
                selectedVehicleColor = value;
            }
        }

        private DropDownListItem selectedVehNoDoors;
        public DropDownListItem SelectedVehNoDoors
        {
            get { return selectedVehNoDoors; }
            set
            {
                selectedVehNoDoors = value;
            }
        }

        private DropDownListItem selectedVehEngineCapacity;
        public DropDownListItem SelectedVehEngineCapacity
        {
            get { return selectedVehEngineCapacity; }
            set
            {
                selectedVehEngineCapacity = value;
            }
        }

        private DropDownListItem selectedProffesion;
        public DropDownListItem SelectedProffesion
        {
            get { return selectedProffesion; }
            set
            {
                selectedProffesion = value;
                OnPropertyChanged("SelectedProffesion");
            }
        }



        private DropDownListItem selectedMortageBank;
        public DropDownListItem SelectedMortageBank
        {
            get { return selectedMortageBank; }
            set
            {
                selectedMortageBank = value;
            }
        }

        #endregion DropDown

        #endregion

        #region For Bike Insurance

        /// <summary>
        /// True only when isBikePolicy is null or empty. It is computed only by the parameterless
        /// constructor and by MotorLoad, and nothing recomputes it when isBikePolicy changes later.
        /// </summary>
        public bool bikeinsurance { get; set; }

        #endregion For Bike Insurance 

        #region For Step 1

        public ICommand CmdStep1 { get; protected set; }
        /// <summary>
        /// The policy being built. The step commands and the date wrappers below all write into
        /// this same object, and OnStep1 and OnStep4 send it to the server.
        /// </summary>
        private MobtPolicy policyInfo;
        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set { policyInfo = value; }
        }

        /// <summary>
        /// Vehicle record sent with both the quote and save requests. MotorLoad reads its stored
        /// codes to preselect dropdowns, and the step commands copy the chosen codes back into it.
        /// </summary>
        private VehicleEntity vehInfo;
        public VehicleEntity VehInfo
        {
            get { return vehInfo; }
            set { vehInfo = value; }
        }

        private List<DropDownListItem> lstVehMake;
        public List<DropDownListItem> LstVehMake
        {
            get
            {
                if (lstVehMake != null)
                {
                    return lstVehMake;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehMake = value;
            }
        }

        private List<DropDownListItem> lstVehModel;
        public List<DropDownListItem> LstVehModel
        {
            get
            {
                if (lstVehModel != null)
                {
                    return lstVehModel;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehModel = value;
            }
        }

        private List<DropDownListItem> lstVehBodyType;
        public List<DropDownListItem> LstVehBodyType
        {
            get
            {
                if (lstVehBodyType != null)
                {
                    return lstVehBodyType;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehBodyType = value;
            }
        }

        private List<DropDownListItem> lstVehCylinder;
        public List<DropDownListItem> LstVehCylinder
        {
            get
            {
                if (lstVehCylinder != null)
                {
                    return lstVehCylinder;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehCylinder = value;
            }
        }

        private List<DropDownListItem> lstVehModelYr;
        public List<DropDownListItem> LstVehModelYr
        {
            get
            {
                if (lstVehModelYr != null)
                {
                    return lstVehModelYr;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehModelYr = value;
            }
        }




        private List<DropDownListItem> lstVehType;
        public List<DropDownListItem> LstVehType
        {
            get
            {
                if (lstVehType != null)
                {
                    return lstVehType;
                }
                else
                {
                    return new List<DropDownListItem>();
                }
            }
            set
            {
                lstVehType = value;
            }
        }
        /// <summary>
        /// Y loads bike models for the chosen make, and any other value loads car models; whether
        /// it is empty also decides bikeinsurance.
        /// </summary>
        public string isBikePolicy { get; set; }

        private DropDownListItem selectedVehMake;
        public DropDownListItem SelectedVehMake
        {
            get { return selectedVehMake; }
            // Choosing a make reloads its dependent lists while the loading dialog shows. First
            // the model list (bike or car, by isBikePolicy) is fetched, then the body-type list
            // for that make, and after each the code already stored on VehInfo is reselected. A
            // null item or one with an empty code only stores the value. Any exception is caught
            // and dropped, so a failed request leaves the lists as far as they got.
            set
            {
                selectedVehMake = value;
                try
                {
                    if ((SelectedVehMake != null) && (!String.IsNullOrEmpty(SelectedVehMake.Code)))
                    {
                        using (UserDialogs.Instance.Loading("Loading"))
                        {
                            List<DropDownListItem> lstVehModel;
                            if (isBikePolicy == "Y")
                            {
                                // .Result blocks the calling thread until the request and the JSON
                                // conversion finish, since a property setter cannot await.
                                var response = _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_BIKE_MODEL/" + value.Code).Result;
                                var result = JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(response).Result;
                                // The old model is cleared before the new list is assigned.
                                // Setting null skips the model setter's defaults request.
                                SelectedVehModel = null;
                                LstVehModel = result;
                            }
                            else
                            {
                                var response = _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_VEH_MODEL/" + value.Code).Result;
                                var result = JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(response).Result;
                                SelectedVehModel = null;
                                LstVehModel = result;
                            }
                            OnPropertyChanged("SelectedVehMake");
                            OnPropertyChanged("LstVehModel");

                            // Reselecting the stored model goes through the SelectedVehModel
                            // setter, which requests the model's defaults and picks body type,
                            // cylinders and plate type from them. At that moment LstVehBodyType
                            // still holds the previous list.
                            if (!string.IsNullOrEmpty(VehInfo.VehModel))
                            {
                                SelectedVehModel = LstVehModel.FirstOrDefault(c => c.Code == vehInfo.VehModel);
                            }

                            //Body type dropdown
                            var bodyResponse = _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_VEH_BODY/" + value.Code).Result;
                            // The local lstVehModel hides the field of the same name and here
                            // holds the body-type list for the make.
                            lstVehModel = JsonHelper.ConvertToObjectAsync<List<DropDownListItem>>(bodyResponse).Result;
                            // The body type is cleared after the model defaults may have chosen
                            // one. It is restored only when VehInfo already has a body type code,
                            // and otherwise it stays null.
                            SelectedBodyType = null;
                            LstVehBodyType = lstVehModel;
                            if (!string.IsNullOrEmpty(VehInfo.VehBodyType))
                            {
                                SelectedBodyType = LstVehBodyType.FirstOrDefault(c => c.Code == vehInfo.VehBodyType);
                            }
                            OnPropertyChanged("LstVehBodyType");
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        private DropDownListItem selectedVehModel;
        public DropDownListItem SelectedVehModel
        {
            get { return selectedVehModel; }
            set
            {
                // Choosing a model asks the server for that make and model's defaults. It then
                // matches their body type, cylinder count and plate type against the loaded lists
                // and copies the passenger count into VehInfo. A code missing from a list leaves
                // that selection null. A null SelectedVehMake throws inside the try, and the whole
                // update is dropped.
                selectedVehModel = value;
                try
                {
                    if ((SelectedVehModel != null) && (!String.IsNullOrEmpty(SelectedVehModel.Code)))
                    {
                        using (UserDialogs.Instance.Loading("Loading"))
                        {
                            // The URL carries the make code and then the model code, both taken
                            // from the current selections.
                            var response = _httpClient.GetAsync(@"/Api/Policy/FetchDetailsbyModel/" + SelectedVehMake.Code + "/" + SelectedVehModel.Code).Result;
                            var result = JsonHelper.ConvertToObjectAsync<DefaultVehDetailsResponse>(response).Result;
                            this.SelectedBodyType = LstVehBodyType.FirstOrDefault(c => c.Code == result.VehBodyType);
                            this.VehInfo.VehNoofPassenger = result.VehNoPassenger;
                            SelectedVehNoOfCylinder = LstVehCylinder.FirstOrDefault(c => c.Code == result.VehCylinder);
                            SelectedVehPlateType = LstVehType.FirstOrDefault(c => c.Code == result.VehPlateType);
                            OnPropertyChanged("SelectedVehModel");
                            OnPropertyChanged("SelectedBodyType");
                            OnPropertyChanged("SelectedVehNoOfCylinder");
                            OnPropertyChanged("SelectedVehPlateType");
                            OnPropertyChanged("VehInfo");
                        }
                    }
                }
                catch (Exception ex)
                {

                    ex.ToString();
                }


            }
        }

        private DropDownListItem selectedVehManfYear;
        public DropDownListItem SelectedVehManfYear
        {
            get { return selectedVehManfYear; }
            set
            {
                selectedVehManfYear = value;
            }
        }

        private DropDownListItem selectedVehNoOfCylinder;
        public DropDownListItem SelectedVehNoOfCylinder
        {
            get { return selectedVehNoOfCylinder; }
            set
            {
                selectedVehNoOfCylinder = value;
            }
        }

        private DropDownListItem selectedVehPlateType;
        public DropDownListItem SelectedVehPlateType
        {
            get { return selectedVehPlateType; }
            set
            {
                selectedVehPlateType = value;
            }
        }

        private DropDownListItem selectedBodyType;
        public DropDownListItem SelectedBodyType
        {
            get { return selectedBodyType; }
            set
            {
                selectedBodyType = value;
            }
        }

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
            // Setting a start date also moves the end date to twelve months later minus one day,
            // e.g. a start on day 1 of a month ends on the last day of the previous month a year
            // on. Setting null while a policy exists stores the null, then throws
            // InvalidOperationException from .Value.
            set
            {
                if (policyInfo != null)
                {
                    policyInfo.PolFmDt = value;
                    PolToDt = PolFmDt.Value.AddMonths(12).AddDays(-1);
                }
                OnPropertyChanged("PolFmDt");
                // Besides PolFmDt, CustPolToDt is announced by name; the PolToDt setter has
                // already raised PolToDt when a policy exists.
                OnPropertyChanged("CustPolToDt");
            }
        }

        public DateTime? MinDate { get; set; }
        public DateTime? QatarIDMinDate { get; set; }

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

        public DateTime? PolAssrDob
        {
            // Unlike PolFmDt and PolToDt, the getter yields DateTime's default value rather than
            // null when there is no policy; PolAssrQidExpdt below does the same.
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolAssrDob;
                }

                return default(DateTime);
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

        public DateTime? PolAssrQidExpdt
        {
            get
            {
                if (policyInfo != null)
                {
                    return policyInfo.PolAssrQidExpdt;
                }

                return default(DateTime);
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


        #endregion For Step 1

        #endregion

        #region Methods

        /// <summary>
        /// Loads every dropdown list, then restores selections from VehInfo's stored codes. The
        /// make is selected before the model because the make setter fetches LstVehModel, which
        /// reads as empty until then. Returns true once finished. A request that throws inside
        /// LoadDropdownAsync propagates instead.
        /// </summary>
        public async Task<bool> MotorLoad()
        {
            await LoadDropdownAsync();
            // An empty first address line is filled with the literal Doha before any page shows
            // it.
            if (string.IsNullOrEmpty(policyInfo.polAssrAddr1))
            {
                policyInfo.polAssrAddr1 = "Doha";
            }
            OnPropertyChanged("LstVehMake");
            OnPropertyChanged("LstVehBodyType");
            OnPropertyChanged("LstVehModelYr");
            OnPropertyChanged("LstVehType");
            OnPropertyChanged("LstVehCylinder");
            //make
            if (!string.IsNullOrEmpty(VehInfo.VehMake))
            {
                // This triggers the make setter, which blocks on two further requests (models and
                // body types). When VehInfo has a model code, it also makes a third request for
                // the model's defaults.
                SelectedVehMake = LstVehMake.FirstOrDefault(c => c.Code == VehInfo.VehMake);
            }
            if (!string.IsNullOrEmpty(VehInfo.VehNoOfCylinder))
            {
                SelectedVehNoOfCylinder = LstVehCylinder.FirstOrDefault(c => c.Code == VehInfo.VehNoOfCylinder);
            }
            //manu yr
            if (!string.IsNullOrEmpty(VehInfo.VehManfYear))
            {
                SelectedVehManfYear = LstVehModelYr.FirstOrDefault(c => c.Code == VehInfo.VehManfYear);
            }

            //Plate Type
            if (!string.IsNullOrEmpty(VehInfo.VehPlateType))
            {
                SelectedVehPlateType = LstVehType.FirstOrDefault(c => c.Code == VehInfo.VehPlateType);
            }
            OnPropertyChanged("SelectedVehMake");

            // Selecting the model again runs another defaults request. Its results overwrite the
            // body type, cylinder and plate type chosen above with the matching item, or with null
            // when a returned code is not in the list.
            if (!string.IsNullOrEmpty(VehInfo.VehModel))
            {
                SelectedVehModel = LstVehModel.FirstOrDefault(c => c.Code == VehInfo.VehModel);
            }

            OnPropertyChanged("SelectedVehModel");
            OnPropertyChanged("SelectedVehManfYear");
            OnPropertyChanged("SelectedVehPlateType");
            OnPropertyChanged("SelectedVehNoOfCylinder");
            OnPropertyChanged("LstNationality");
            OnPropertyChanged("LstVehicleColor");
            OnPropertyChanged("LstVehNoDoors");
            OnPropertyChanged("LstVehEngineCapacity");
            OnPropertyChanged("LstMortageBank");
            // N counts as non-empty here, so a policy passed through the first constructor gets
            // bikeinsurance false unless isBikePolicy is cleared first.
            if (!string.IsNullOrEmpty(isBikePolicy))
            {
                bikeinsurance = false;
            }
            else
            {
                bikeinsurance = true;

            }
            OnPropertyChanged("bikeinsurance");

            return true;
        }

        /// <summary>
        /// Step 1 checks the model, year and ID, merges CRM data for the ID, requests a quote and
        /// builds the product list for step 2. Any exception, including a null selection or an
        /// unparsable CRM date, is shown to the user in an alert, and the user stays on the page.
        /// </summary>
        async Task OnStep1_ClickAsync()
        {
            try
            {
                // The selections start as empty items, so an untouched picker yields the model
                // message first. The year and civil ID checks follow in that order, and the method
                // stops at the first failure.
                if (string.IsNullOrEmpty(SelectedVehModel.Code))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValVehModel"), "OK");
                    return;
                }
                if (string.IsNullOrEmpty(SelectedVehManfYear.Code))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValVehModelYear"), "OK");
                    return;
                }
                if (Abs.Validations.Validations.IsInvalidCivilId(PolicyInfo.PolAssrCivilId))
                {
                    ShowAlert(Localizer.GetLabel("MotorPolicyStep1", "ValQid"));
                    return;
                }

                // Only the block flag stops the flow here. A non-success status or a null body
                // skips the merge and goes straight on to the quote request.
                using (HttpResponseMessage isValidIdResponse = await _httpClient.GetAsync(@"/Api/Policy/GetDataFromCrm/" + policyInfo.PolAssrCivilId))
                {
                    if (isValidIdResponse.IsSuccessStatusCode)
                    {
                        var crmData = await isValidIdResponse.Content.ReadAsAsync<CrmDataResponse>();
                        if (crmData != null)
                        {
                            if (crmData.AssrCivilIdblockYN == "1")
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK");
                                return;
                            }
                            // Contact fields are taken from CRM only when no user is logged in. A
                            // logged-in user keeps the session values set by the parameterless
                            // constructor.
                            if (string.IsNullOrEmpty(Session.UserId))
                            {
                                policyInfo.PolAssrName = crmData.AssrName;
                                policyInfo.PolAssrEmail = crmData.AssrEmail;
                                policyInfo.PolAssrMobile = crmData.AssrMobile;
                                policyInfo.polAssrAddr1 = crmData.AssrAddr1;
                                policyInfo.PolAssrPobox = crmData.AssrPobox;
                            }
                            // CRM dates are parsed with en-GB rules, so a day-first string is read
                            // with the day before the month. They fill only the dates the user has
                            // not already set.
                            var culture = new CultureInfo("en-gb");
                            if (!policyInfo.PolAssrDob.HasValue)
                            {
                                policyInfo.PolAssrDob = DateTime.Parse(crmData.AssrDateOfBirth, culture);
                            }
                            if (!policyInfo.PolAssrQidExpdt.HasValue)
                            {
                                policyInfo.PolAssrQidExpdt = DateTime.Parse(crmData.AssrQidExpdt, culture);
                            }
                            if (string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                            {
                                PolicyInfo.PolAssrProffesion = crmData.AssrOccupation;
                            }

                        }

                    }
                    // Picker choices are copied into VehInfo only after the checks above, so the
                    // quote request carries the current selections.
                    VehInfo.VehMake = SelectedVehMake.Code;
                    VehInfo.VehModel = SelectedVehModel.Code;
                    VehInfo.VehBodyType = SelectedBodyType.Code;
                    VehInfo.VehManfYear = SelectedVehManfYear.Code;
                    VehInfo.VehNoOfCylinder = SelectedVehNoOfCylinder.Code;
                    VehInfo.VehPlateType = SelectedVehPlateType.Code;
                    var objGetQuoteRequest = new GetQuoteRequest();
                    objGetQuoteRequest.PropMobtPolicy = policyInfo;
                    objGetQuoteRequest.PropMobtVehicle = VehInfo;
                    objGetQuoteRequest.PropMobtPolicy.PolSessionId = Session.ApiAuthToken;
                    objGetQuoteRequest.PropMobtPolicy.PolLobCode = "10";
                    objGetQuoteRequest.PropMobtPolicy.PolSchemeCode = "10003";
                    objGetQuoteRequest.PropMobtPolicy.PolDeptCode = "10";
                    using (HttpResponseMessage response = await _httpClient.PostAsJsonAsync(@"/Api/Policy/GetQuote", objGetQuoteRequest))
                    {
                        // Only HTTP 200 is handled: status 1 moves on to step 2 and any other
                        // status shows the server message. A 404 or any other HTTP status leaves
                        // the page unchanged with no message.
                        switch (response.StatusCode)
                        {
                            case HttpStatusCode.OK:
                                ApiResponse<GetQuoteResp> result = await response.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>();

                                if (result.Status == 1)
                                {
                                    // The server-assigned policy and vehicle ids are kept. OnStep4
                                    // tags every uploaded image with PolUid, and the summary is
                                    // loaded by it.
                                    PolicyInfo.PolUid = result.Data.Poluid;
                                    VehInfo.Vehuid = result.Data.Vehuid;
                                    
                                    if (!string.IsNullOrEmpty(result.Data.QuotNo))
                                    {
                                        PolicyInfo.PolQuotNo = result.Data.QuotNo;
                                        QuoteNumber = PolicyInfo.PolQuotNo;
                                    }
                                    // The product list is rebuilt from scratch on each quote. A
                                    // product is pre-checked only when its code equals the
                                    // policy's current product, so an earlier choice survives when
                                    // step 1 is repeated.
                                    LstSchemeApplProducts.Clear();

                                    foreach (SchemeApplProducts item in result.Data.SchProducts)
                                    {
                                        SchemeApplProductsList schemeProduct = new SchemeApplProductsList
                                        {
                                            ProdCode = item.ProductCode,
                                            ProductName = item.ProductDesc,
                                            ProdDeductable = item.ProdDeductable == null ? "0" : item.ProdDeductable,
                                            ProdIsChecked = (PolicyInfo.PolProdCode == item.ProductCode) ? true : false,
                                        };

                                        // The checked product resets NetPremium to the policy's
                                        // stored local premium, which OnStep2 later writes back
                                        // into both premium fields.
                                        if (schemeProduct.ProdIsChecked)
                                        {
                                            this.NetPremium = PolicyInfo.PolNetLcPrem;
                                        }

                                        schemeProduct.ProductCovers = new ObservableCollection<ProdCover>(item.CoverDetails);

                                        // Each cover is classified by its trimmed flag. BC, DC, IC
                                        // and IB are forced on and locked. OC with a positive
                                        // CvrPremFc stays editable and keeps the server's
                                        // selection. Anything else, including OC at zero premium,
                                        // is forced off and locked. Separately, CC covers are
                                        // hidden and all others shown. A product is highlighted
                                        // when any of its covers has CvrProdHighlight Y.
                                        foreach (ProdCover item1 in schemeProduct.ProductCovers)
                                        {
                                            if (item1.CvrProdHighlight == "Y")
                                                schemeProduct.ProdIsHighlight = true;

                                            if (item1.CvrFlag.Trim() == "BC" || item1.CvrFlag.Trim() == "DC" || item1.CvrFlag.Trim() == "IC" || item1.CvrFlag.Trim() == "IB")
                                            {
                                                item1.CvrIsEnabled = false;
                                                item1.CvrSelectedYn = "Y";
                                                item1.SelectedYn = true;
                                            }
                                            else if (item1.CvrPremFc > 0 && item1.CvrFlag.Trim() == "OC")
                                            {
                                                item1.CvrIsEnabled = true;
                                            }
                                            else
                                            {
                                                item1.CvrIsEnabled = false;
                                                item1.CvrSelectedYn = "N";
                                                item1.SelectedYn = false;
                                            }

                                            if (item1.CvrFlag.Trim() == "CC")
                                            {
                                                item1.CvrIsVisble = false;
                                            }
                                            else
                                            {
                                                item1.CvrIsVisble = true;
                                            }
                                        }

                                        //Add the new element to the Collection
                                        LstSchemeApplProducts.Add(schemeProduct);



                                    }

                                    // The next page receives this same instance, so the products
                                    // built above are the ones OnStep2 reads.
                                    await Application.Current.MainPage.Navigation.PushAsync(new MotorStep2_NewPage(this));
                                }
                                else
                                {

                                    await Application.Current.MainPage.DisplayAlert("Error", result.StatusMessage, "OK");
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

                await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        /// <summary>
        /// Requires exactly one checked product, stores its covers and code, and prepares the
        /// step-3 nationality and profession selections before opening step 3. Unlike step 1 it has
        /// no try block, so an exception here escapes the command.
        /// </summary>
        async Task OnStep2_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // Both premium fields receive NetPremium before the product check, so they are
                // updated even when that check then fails.
                policyInfo.PolNetFcPrem = this.NetPremium;
                policyInfo.PolNetLcPrem = this.NetPremium;

                var empList = LstSchemeApplProducts.Where(x => x.ProdIsChecked).ToList();

                if (empList.Count > 1)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Kindly Select only one Product", "OK");
                    return;
                }

                if (empList.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValProdSelect"), "OK");
                    return;
                }
                // empList holds exactly one item by now, so the loop and its ProdIsChecked test
                // just pick that product.
                foreach (SchemeApplProductsList item in empList)
                {
                    if (item.ProdIsChecked)
                    {
                        CoverDetails = item.ProductCovers;
                        policyInfo.PolProdCode = item.ProdCode;
                    }
                }

                // With no nationality yet, the code is taken from characters 4 to 6 of the civil
                // ID, e.g. an ID beginning 123456 gives 456. An ID shorter than six characters
                // throws ArgumentOutOfRangeException.
                if (string.IsNullOrEmpty(PolicyInfo.PolAssrNation))
                {
                    PolicyInfo.PolAssrNation = policyInfo.PolAssrCivilId.Substring(3, 3);
                }

                // The nationality is always reselected from the policy code. A code absent from
                // LstNationality leaves it null, which OnStep3 rejects.
                SelectedNationality = LstNationality.FirstOrDefault(c => c.Code == policyInfo.PolAssrNation);

                if (!string.IsNullOrEmpty(PolicyInfo.PolAssrProffesion))
                {
                    SelectedProffesion = LstProffesion.FirstOrDefault(c => c.Code == policyInfo.PolAssrProffesion);

                }
                // PolProdCode was just assigned from the chosen product, so the alert branch runs
                // only when that product carried a null code.
                if (policyInfo.PolProdCode != null)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorStep3Page(this));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValProdSelect"), "OK");
                }
            }

        }

        /// <summary>
        /// Copies the step-3 choices into the policy and preselects the step-4 dropdowns from
        /// VehInfo. It then validates the insured's details in a fixed order, stopping at the first
        /// failure with a message, and opens step 4 only when every check passes.
        /// </summary>
        async Task OnStep3_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // A null selection keeps the earlier policy value, but the checks below still
                // reject a null nationality or profession.
                if (SelectedNationality != null)
                {
                    PolicyInfo.PolAssrNation = SelectedNationality.Code;
                }

                if (SelectedProffesion != null)
                {
                    PolicyInfo.PolAssrProffesion = SelectedProffesion.Code;
                }



                // These run before validation, so step 4 shows the stored vehicle codes even if
                // the user must first fix something here. Codes that are not in the lists give
                // null.
                SelectedMortageBank = LstMortageBank.FirstOrDefault(c => c.Code == vehInfo.VehMortageBank);
                SelectedVehEngineCapacity = LstVehEngineCapacity.FirstOrDefault(c => c.Code == vehInfo.VehEngineCapacity);
                SelectedVehicleColor = LstVehicleColor.FirstOrDefault(c => c.Code == vehInfo.VehColor);
                SelectedVehNoDoors = LstVehNoDoors.FirstOrDefault(c => c.Code == vehInfo.VehNoDoors);

                #region Validtion

                // Insured name, mobile, email, start date, birth date and ID expiry are checked in
                // this order, each with its own message key.
                if (string.IsNullOrEmpty(policyInfo.PolAssrName))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValInsuredName"), "OK");
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrMobile))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValMobileNumber"), "OK");
                    return;
                }
                if (string.IsNullOrEmpty(policyInfo.PolAssrEmail))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValEmailaddress"), "OK");
                    return;
                }
                if (policyInfo.PolFmDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyStartDt"), "OK");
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
                // Nationality and profession are checked both for null and for an empty code,
                // since the constructors start them as empty items.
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
                // The fifth image is required only when EditmodeYn is null or empty. The first
                // constructor sets N, so policies created that way skip this check.
                if (string.IsNullOrEmpty(VehImg5) && String.IsNullOrEmpty(EditmodeYn))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValQatarIdupload"), "OK");
                    return;
                }

                if (policyInfo.PolToDt == null)
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPolicyEndDt"), "OK");
                    return;
                }
                #endregion
                else
                {
                    // This else pairs with the end-date check, so reaching it means every check
                    // above passed.
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorStep4Page(this));
                }
            }
        }

        /// <summary>
        /// Validates chassis, plate and photos, then bundles the photos, policy, vehicle and chosen
        /// covers into one save request. On success it prepares a summary view model and opens the
        /// summary page. No try block surrounds it, so parse and request failures escape the
        /// command.
        /// </summary>
        async Task OnStep4_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                #region Image Validation
                //Age of the vehicle - we can calculate as difference between current year - model year
                int vehAge = 0;

                // vehAge is the calendar-year difference, e.g. a vehicle from last year gives 1
                // and one from this year gives 0. Zero exempts the vehicle from the first plate
                // check and the photo check below. A non-numeric year makes int.Parse throw.
                if (!string.IsNullOrEmpty(VehInfo.VehManfYear))
                {
                    vehAge = DateTime.Now.Year - int.Parse(VehInfo.VehManfYear);
                }

                if (string.IsNullOrEmpty(VehInfo.VehChasisNo))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValChassisno"), "OK");
                    return;
                }
                // The chassis number must be present, contain only letters and digits, and pass
                // IsValidChasisNo; the last check uses a different message key.
                if (!Abs.Validations.Validations.HasOnlyAlphaNum(VehInfo.VehChasisNo))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValChassisno"), "OK");
                    return;
                }
                if (!Abs.Validations.Validations.IsValidChasisNo(VehInfo.VehChasisNo))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValChassis"), "OK");
                    return;
                }

                if (vehAge > 0 && string.IsNullOrEmpty(VehInfo.VehPlateNo))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPlateNumber"), "OK");
                    return;
                }
                // Photos 1 to 4 are required when not in edit mode or when renewing, unless the
                // product code is 10005 or the vehicle is from the current year.
                if (EditmodeYn != "Y" || PolicyInfo.PolRenewYn == "R")
                {
                    if (PolicyInfo.PolProdCode != "10005" && vehAge > 0)
                    {
                        if (string.IsNullOrEmpty(vehImg1) || string.IsNullOrEmpty(vehImg2) || string.IsNullOrEmpty(vehImg3) || string.IsNullOrEmpty(vehImg4))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "vehImg"), "OK");
                            return;
                        }
                    }
                }

                // Renewals need a plate number whatever the vehicle's age.
                if (PolicyInfo.PolRenewYn == "R" && string.IsNullOrEmpty(VehInfo.VehPlateNo))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("MotorPolicyStep1", "ValPlateNumber"), "OK");
                    return;
                }

                #endregion Image Validation
                // Each non-null photo becomes one image record. Photos 1 to 4 get file types 101
                // to 104 in order, all share reference 00 and the same path, and each gets a
                // random file name made of a GUID's 32 hex digits plus .jpeg.
                List<MobtImages> objTempMobtImage = new List<MobtImages>();

                if (vehImg1 != null)
                {
                    objTempMobtImage.Add(new MobtImages { PimgPolUid = policyInfo.PolUid, PimgImage = vehImg1,
                        PimgRefNo = "00", PimgFileType = "101", PimgImagePath = "~/Repository/Policy/Motor/", PimgDesc = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpeg" });
                }

                if (vehImg2 != null)
                {
                    objTempMobtImage.Add(new MobtImages { PimgPolUid = policyInfo.PolUid, PimgImage = vehImg2,
                        PimgRefNo = "00", PimgFileType = "102", PimgImagePath = "~/Repository/Policy/Motor/", PimgDesc = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpeg" });
                }

                if (vehImg3 != null)
                {
                    objTempMobtImage.Add(new MobtImages { PimgPolUid = policyInfo.PolUid, PimgImage = vehImg3,
                        PimgRefNo = "00", PimgFileType = "103", PimgImagePath = "~/Repository/Policy/Motor/", PimgDesc = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpeg" });
                }

                if (vehImg4 != null)
                {
                    objTempMobtImage.Add(new MobtImages
                    {
                        PimgPolUid = policyInfo.PolUid,
                        PimgImage = vehImg4,
                        PimgRefNo = "00",
                        PimgFileType = "104",
                        PimgImagePath = "~/Repository/Policy/Motor/",
                        PimgDesc = Guid.NewGuid().ToString().Replace("-", string.Empty) + ".jpeg"
                    });
                }

                var saveQuoteRequest = new SaveQuoteRequest();
                saveQuoteRequest.PropMobtImages = objTempMobtImage;
                saveQuoteRequest.PropMobtPolicy = policyInfo;

                // Step-4 picker values are copied into VehInfo only when chosen; a null selection
                // keeps the stored code.
                if (SelectedVehicleColor != null)
                {
                    VehInfo.VehColor = SelectedVehicleColor.Code;
                }

                if (SelectedVehEngineCapacity != null)
                {
                    VehInfo.VehEngineCapacity = SelectedVehEngineCapacity.Code;
                }

                if (SelectedVehNoDoors != null)
                {
                    VehInfo.VehNoDoors = SelectedVehNoDoors.Code;
                }

                if (SelectedMortageBank != null)
                {
                    VehInfo.VehMortageBank = SelectedMortageBank.Code;
                }



                saveQuoteRequest.PropMobtImages = objTempMobtImage;
                saveQuoteRequest.PropMobtVehicle = vehInfo;
                // CoverDetails is copied into a new list, which throws ArgumentNullException if
                // step 2 never set it.
                saveQuoteRequest.CoverDetails = new List<ProdCover>(CoverDetails);


                using (HttpResponseMessage response = await _httpClient.PostAsJsonAsync(@"/Api/Policy/SaveQuoteDetails", saveQuoteRequest))
                {
                    // As in step 1, only HTTP 200 is handled; a 404 or any other status returns
                    // with no message.
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            ApiResponse<GetQuoteResp> result = await response.ConvertToObjectAsync<ApiResponse<GetQuoteResp>>();
                            if (result.Status == 1)
                            {
                                // The summary view model is filled before its page opens. The
                                // quote details, its load and its button visibility are fetched
                                // one after another, each run on a pool thread and waited on, so
                                // this thread blocks until all three finish.
                                TransMotorSummaryViewModel objSummaryViewModel = new TransMotorSummaryViewModel();
                                Task.Run(async () => {
                                    await objSummaryViewModel.FetchPolicyDetails(policyInfo.PolUid, "Q");
                                }).Wait();
                                Task.Run(async () => {
                                    await objSummaryViewModel.OnLoadAsync(policyInfo.PolUid);
                                }).Wait();
                                Task.Run(async () => {
                                    await objSummaryViewModel.OnLoadBtnVisibilityAsync(policyInfo.PolUid);
                                }).Wait();
                                // VehicleInfo is assigned after the three loads finish, so the
                                // summary ends up holding this flow's vehicle object.
                                objSummaryViewModel.VehicleInfo = this.VehInfo;

                                await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel));

                            }
                            else
                            {

                                await Application.Current.MainPage.DisplayAlert("Error", result.StatusMessage, "OK");
                            }
                            break;
                        case HttpStatusCode.NotFound:
                            break;

                    }
                }
            }

        }

        /// <summary>
        /// Sends all eleven list requests at once and awaits them together. Each result is taken by
        /// its index in the request array, so the order of the URLs and the order of the
        /// assignments below must stay aligned. A non-success status stores null, which the list
        /// getters turn into an empty list, while a request that throws fails the whole load.
        /// </summary>
        private async Task LoadDropdownAsync()
        {
            // GetAsync always returns a task, so the null filter keeps all eleven and indexes 0 to
            // 10 still match the URLs.
            var result = await Task.WhenAll(new[]
                {
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_VEH_MAKE"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_VEH_BODY"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/MFG_YEAR"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/PLATE_TYPE"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/MOT_VEH_CYLINDER"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/NATIONALITY"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/VEHICLE_COLOR"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/VEH_DOORS"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/VEH_ENGINE_CC"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/BANK_NAME"),
                    _httpClient.GetAsync(@"/api/General/GetDropdownList/INS_OCCUPATION")
                }.Where(t => t != null));

            LstVehMake = ((result[0] != null) && (result[0].IsSuccessStatusCode))
                ? await result[0].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehBodyType = ((result[1] != null) && (result[1].IsSuccessStatusCode))
                ? await result[1].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehModelYr = ((result[2] != null) && (result[2].IsSuccessStatusCode))
                ? await result[2].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehType = ((result[3] != null) && (result[3].IsSuccessStatusCode))
                ? await result[3].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            // The cylinder list is written to the backing field rather than the property; the
            // setter only stores the value, so the effect is the same.
            lstVehCylinder = ((result[4] != null) && (result[4].IsSuccessStatusCode))
                ? await result[4].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstNationality = ((result[5] != null) && (result[5].IsSuccessStatusCode))
                ? await result[5].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehicleColor = ((result[6] != null) && (result[6].IsSuccessStatusCode))
                ? await result[6].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehNoDoors = ((result[7] != null) && (result[7].IsSuccessStatusCode))
                ? await result[7].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstVehEngineCapacity = ((result[8] != null) && (result[8].IsSuccessStatusCode))
                ? await result[8].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstMortageBank = ((result[9] != null) && (result[9].IsSuccessStatusCode))
                ? await result[9].ConvertToObjectAsync<List<DropDownListItem>>() : null;
            LstProffesion = ((result[10] != null) && (result[10].IsSuccessStatusCode))
                ? await result[10].ConvertToObjectAsync<List<DropDownListItem>>() : null;
        }

        #endregion

    }
}
