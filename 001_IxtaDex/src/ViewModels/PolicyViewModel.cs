/*
 * Runs a page where the user builds a vehicle cover policy: picking a driver, a vehicle, a period
 * and a policy type, entering dates and owner and driver birth dates, attaching ID and vehicle
 * images, and saving. LoadPageDetailsAsync loads the stored policy through GetPolicyDetailsAsync
 * and LoadWebPolicyDetailAsync into the shared policy field and seeds the bound properties from
 * it. The command handlers wired in the constructor then update both the bound properties and that
 * same policy object as the user picks items. ExecuteContinueClickedCommand checks the page in a
 * fixed order, then SavePolicyDetailsAsync posts an enriched clone and the summary page opens.
 * Most server calls go through ServiceCallAsync, and many methods open their own loading dialog
 * when the ShowProgressDialog resource is "yes", so dialogs can be nested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Input;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Net;
using System.Linq;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using IxtaDex.Resx;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Custom;

namespace IxtaDex.ViewModels
{
    public partial class PolicyViewModel : BaseViewModel
    {
        #region Private Variables

        /// <summary>
        /// Read by ExecuteVehicleValueChangedCommand, which stops before any scope check or change
        /// flag while this is false. It is written through the PageLoaded property.
        /// </summary>
        bool isPageLoaded;
        /// <summary>
        /// Open state of the driver list. ExecuteViewDriverTappedCommand toggles it, while picking,
        /// cancelling, or opening the vehicle or country list closes it. Only some open handlers
        /// close the other lists first, so which lists can be open together depends on which
        /// handler ran.
        /// </summary>
        bool showDriversList;
        bool showVehicleList;
        bool showApplCountrySection;
        bool showApplCountryList;
        bool showPolicyTypeList;
        bool showDurationList;
        /// <summary>
        /// Rotation of each dropdown arrow. The toggle handlers set 0 when their list ends up
        /// hidden and -90 when it ends up shown. The pick, cancel and close handlers set -90
        /// directly.
        /// </summary>
        int driverDownArrowRotation;
        int vehicleDownArrowRotation;
        int applCountryDownArrowRotation;
        int policyTypeDownArrowRotation;
        int durationDownArrowRotation;
        /// <summary>
        /// Height of the applicable-country area. LoadPageDetailsAsync sets 45.
        /// ExecuteCloseApplCountryListCommand then sets 35 per country plus 20, capped at 195, so
        /// three countries give 125 and five or more give 195.
        /// </summary>
        int applCountryHeightRequest;
        /// <summary>
        /// Policy id given to the constructor. GetPolicyDetailsAsync loads data only when this is
        /// above zero, and the delete calls send it. A successful SavePolicyDetailsAsync replaces
        /// it with the id in the server reply before the summary page opens.
        /// </summary>
        long polUid;
        /// <summary>
        /// Country names joined with AppResources.CoveredStatesSeperator. It is rebuilt when the
        /// country lists are refilled for a "1Y" period and when a country is picked.
        /// </summary>
        string compDesc;
        /// <summary>
        /// Display text and code pairs for the four dropdowns. Vehicle, Driver, PolicyType and
        /// Duration hold the shown text. The matching Lbl fields hold the picked item's code or a
        /// placeholder key such as "selectvehicle", "selectdrivers" or "selperiod";
        /// ExecuteContinueClickedCommand writes that key back when its check fails.
        /// </summary>
        string vehicle;
        string vehicleLbl;
        string driver;
        string driverLbl;
        string policyType;
        string policyTypeLbl;
        string duration;
        string durationLbl;
        /// <summary>
        /// Filled from the vehicle detail on vehicle selection and set to empty at page load.
        /// ExecuteContinueClickedCommand format-checks them unless they are blank or "NA", and
        /// ReplaceExistingInClass strips their spaces and upper-cases them.
        /// </summary>
        string chassisNumber;
        string engineNumber;
        /// <summary>
        /// Section visibility flags. At page load, the chassis number and both birth-date pickers
        /// are shown and the engine number is hidden.
        /// </summary>
        bool showChassisNumber;
        bool showEngineNumber;
        bool showVehicleValue;
        bool showPolicyTypeSection;
        bool showOwnerDob;
        bool showDriverDob;

        /// <summary>
        /// Working policy that most handlers read and write. LoadWebPolicyDetailAsync replaces it
        /// with the loaded object by reference. Handlers such as the vehicle, driver, period and
        /// type pickers dereference it without a null test, so they need it loaded first.
        /// SavePolicyDetailsAsync saves a clone of it built up with page state.
        /// </summary>
        MobtPolicy policy;

        /// <summary>
        /// Current picks behind the Ddli properties, which read and write these same fields. A
        /// direct field write therefore changes what the property returns but raises no
        /// PropertyChanged. Several handlers write the field and later the property to refresh the
        /// view.
        /// </summary>
        DropDownListItem selPeriodType;
        DropDownListItem selDriver;
        DropDownListItem selVeh;
        DropDownListItem selApplCntry;
        DropDownListItem selPolicyType;

        List<DropDownListItem> listPeriodType;
        /// <summary>
        /// Static, so one list is shared by all instances of this view model.
        /// SavePolicyDetailsAsync reads five flags from it. When it is null, those flags keep the
        /// values cloned from the policy.
        /// </summary>
        static List<MobmParameter> defaultParamList;

        /// <summary>
        /// Driver, vehicle and country lists for the dropdowns. LoadDriverListAsync and
        /// LoadVehicleListAsync replace the first two fields, and their callers then assign the
        /// result to the property so the view refreshes.
        /// </summary>
        ObservableCollection<DropDownListItem> listSelDriver;
        ObservableCollection<DropDownListItem> listSelVehicle;
        ObservableCollection<DropDownListItem> listApplCntry;

        /// <summary>
        /// Policy type items from LoadPolicyTypeList, with a placeholder item of code "-1" at index
        /// 0. The field is null when that call fails.
        /// </summary>
        List<DropDownListItem> policyTypeList;

        Color applCountryFrameBackgroundColor;

        bool showPlateSerial;
        string vehiclePlateSerial;
        /// <summary>
        /// Visibility flags for the two ID image slots and the five vehicle image slots: file name,
        /// upload date and warning for each. Driver selection resets the ID flags, and vehicle
        /// selection resets the vehicle flags.
        /// </summary>
        bool showOwnershipIDFrontFileName;
        bool showOwnershipIDFrontUploadDate;
        bool showOwnershipIDFrontWarning;
        bool showOwnershipIDBackFileName;
        bool showOwnershipIDBackUploadDate;
        bool showOwnershipIDBackWarning;
        bool showVehicleImageOneFileName;
        bool showVehicleImageOneUploadDate;
        bool showVehicleImageOneWarning;
        bool showVehicleImageTwoFileName;
        bool showVehicleImageTwoUploadDate;
        bool showVehicleImageTwoWarning;
        bool showVehicleImageThreeFileName;
        bool showVehicleImageThreeUploadDate;
        bool showVehicleImageThreeWarning;
        bool showVehicleImageFourFileName;
        bool showVehicleImageFourUploadDate;
        bool showVehicleImageFourWarning;
        bool showVehicleImageFiveFileName;
        bool showVehicleImageFiveUploadDate;
        bool showVehicleImageFiveWarning;

        /// <summary>
        /// For each slot, Image holds image data or a URL, which is tested for blankness by the
        /// required-image checks and sent on upload. FileName is sent with the upload, and
        /// UploadDate is display text taken from the stored CrtDt.
        /// </summary>
        string ownershipIDFrontImage;
        string ownershipIDFrontFileName;
        string ownershipIDFrontUploadDate;
        string ownershipIDBackImage;
        string ownershipIDBackFileName;
        string ownershipIDBackUploadDate;
        string vehicleImageOneImage;
        string vehicleImageOneFileName;
        string vehicleImageOneUploadDate;
        string vehicleImageTwoImage;
        string vehicleImageTwoFileName;
        string vehicleImageTwoUploadDate;
        string vehicleImageThreeImage;
        string vehicleImageThreeFileName;
        string vehicleImageThreeUploadDate;
        string vehicleImageFourImage;
        string vehicleImageFourFileName;
        string vehicleImageFourUploadDate;
        string vehicleImageFiveImage;
        string vehicleImageFiveFileName;
        string vehicleImageFiveUploadDate;

        /// <summary>
        /// Available and picked countries. LoadPageDetailsAsync replaces both with new collections,
        /// and the period and duration handlers clear and refill them for "1Y".
        /// ExecuteApplCountrySelectedCommand appends picks without a duplicate test, so picking one
        /// country twice lists it twice and repeats its code in PolCovCntry.
        /// </summary>
        ObservableCollection<DropDownListItem> selectedApplicableCountriesList;
        ObservableCollection<DropDownListItem> applicableCountryList;

        /// <summary>
        /// Picker values for the period and the two birth dates; null means not chosen.
        /// ExecuteContinueClickedCommand and the view-tap handlers test them for null.
        /// SavePolicyDetailsAsync copies them into the saved policy and calls Value on both birth
        /// dates.
        /// </summary>
        DateTime? dpkrPolFmDt;
        DateTime? dpkrPolToDt;
        /// <summary>
        /// Filled at page load from the barcode's BarStartTime and BarBolackYn respectively.
        /// </summary>
        TimeSpan? dpkrPolFmTime;
        TimeSpan? dpkrPolToTime;
        DateTime? dpkrPolOwnerDob;
        DateTime? dpkrPolAssrDob;
        /// <summary>
        /// Set from the stored start date when GetPolicyDetailsAsync loads a policy whose PolStep
        /// is "B".
        /// </summary>
        DateTime? polFmMinDt;
        bool doCheckLocation;

        /// <summary>
        /// Premium saved as PolPaidAmt. GetPolicyDetailsAsync copies it into
        /// AppResources.DecRateForValueUptoEdit on its non-"B" path. The RSA and RAC prompts turn a
        /// null value into 0 and otherwise leave it unchanged.
        /// </summary>
        double? netPremium;
        /// <summary>
        /// Sum insured shown on the page. It is the vehicle value, or the vehicle value times the
        /// first '_'-separated part of the scope rate reply when a non-"IN" type gets a rate.
        /// </summary>
        double? si;

        /// <summary>
        /// Checkbox states and enablement for RSA and RAC. The image strings name
        /// "checkbox_checked.png" or "checkbox_unchecked.png" and are set beside the flags in the
        /// prompts and at page load. The policy type handlers change ChkRsaYn and ChkRacYn without
        /// touching the images.
        /// </summary>
        bool chkRsaYn;
        bool chkRacYn;
        bool isEnableRsa;
        bool isEnableRac;
        bool isRacVisible;
        /// <summary>
        /// Read as a field by both policy type handlers to decide whether to reset the RSA and RAC
        /// flags. LoadPageDetailsAsync sets the field to true and then IsPolicyTypeEnabled to
        /// false; both write this one field, so it ends false.
        /// </summary>
        bool isPolicyTypeEnabled;
        /// <summary>
        /// Set to true for a "1Y" period by the period and duration handlers, through the field, so
        /// no change is raised there. SavePolicyDetailsAsync saves PolCommitYn as its inverse.
        /// </summary>
        bool isApplCntryEnabled;
        string rsaImage;
        string racImage;

        /// <summary>
        /// Set by ExecuteVehicleValueChangedCommand. ExecuteVehicleValueUnfocusedCommand does
        /// nothing until it is true.
        /// </summary>
        bool isVehicleValueChanged;
        DateTime dobMaxDate;
        /// <summary>
        /// When true, driver selection copies the driver's birth date and ID images into the owner
        /// fields. Page load also takes the owner birth date from the stored assured birth date.
        /// </summary>
        bool isDriverOwnerSame;

        /// <summary>
        /// Rebuilt by each ExecuteUploadClickedCommand run, with one entry per non-blank image
        /// slot, up to seven.
        /// </summary>
        ObservableCollection<MobtPolImage> uploadDocumentList;

        MediaFile _mediaFile;
        #endregion

        #region Binding Properties
        /// <summary>
        /// Each property below writes its field and then calls OnPropertyChanged. Writing the
        /// property refreshes bindings, while writing the field alone changes the value silently.
        /// </summary>
        public bool ShowDriversList { get => showDriversList; set{showDriversList = value; OnPropertyChanged();}}
        public bool ShowVehicleList { get => showVehicleList; set{showVehicleList = value; OnPropertyChanged();}}
        public bool ShowApplCountrySection { get => showApplCountrySection; set{showApplCountrySection = value; OnPropertyChanged();}}
        public bool ShowApplCountryList { get => showApplCountryList; set{showApplCountryList = value; OnPropertyChanged();}}
        public bool ShowPolicyTypeList { get => showPolicyTypeList; set{showPolicyTypeList = value; OnPropertyChanged();}}
        public bool ShowDurationList { get => showDurationList; set{showDurationList = value; OnPropertyChanged();}}
        public bool ShowChassisNumber { get => showChassisNumber; set{showChassisNumber = value; OnPropertyChanged();}}
        public bool ShowEngineNumber { get => showEngineNumber; set{showEngineNumber = value; OnPropertyChanged();}}
        public bool ShowVehicleValue { get => showVehicleValue; set{showVehicleValue = value; OnPropertyChanged();}}
        public bool ShowPolicyTypeSection { get => showPolicyTypeSection; set{showPolicyTypeSection = value; OnPropertyChanged();}}
        public bool ShowOwnerDob {get => showOwnerDob; set{showOwnerDob = value; OnPropertyChanged();}}
        public bool ShowDriverDob {get => showDriverDob; set{showDriverDob = value; OnPropertyChanged();}}
        public bool ShowPlateSerial {get => showPlateSerial; set{showPlateSerial = value; OnPropertyChanged();}}
        public bool ShowOwnershipIDFrontFileName { get => showOwnershipIDFrontFileName; set { showOwnershipIDFrontFileName = value; OnPropertyChanged(); } }
        public bool ShowOwnershipIDFrontUploadDate { get => showOwnershipIDFrontUploadDate; set { showOwnershipIDFrontUploadDate = value; OnPropertyChanged(); } }
        public bool ShowOwnershipIDFrontWarning { get => showOwnershipIDFrontWarning; set { showOwnershipIDFrontWarning = value; OnPropertyChanged(); } }
        public bool ShowOwnershipIDBackFileName { get => showOwnershipIDBackFileName; set { showOwnershipIDBackFileName = value; OnPropertyChanged(); } }
        public bool ShowOwnershipIDBackUploadDate { get => showOwnershipIDBackUploadDate; set { showOwnershipIDBackUploadDate = value; OnPropertyChanged(); } }
        public bool ShowOwnershipIDBackWarning { get => showOwnershipIDBackWarning; set { showOwnershipIDBackWarning = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageOneFileName { get => showVehicleImageOneFileName; set { showVehicleImageOneFileName = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageOneUploadDate { get => showVehicleImageOneUploadDate; set { showVehicleImageOneUploadDate = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageOneWarning { get => showVehicleImageOneWarning; set { showVehicleImageOneWarning = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageTwoFileName { get => showVehicleImageTwoFileName; set { showVehicleImageTwoFileName = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageTwoUploadDate { get => showVehicleImageTwoUploadDate; set { showVehicleImageTwoUploadDate = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageTwoWarning { get => showVehicleImageTwoWarning; set { showVehicleImageTwoWarning = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageThreeFileName { get => showVehicleImageThreeFileName; set { showVehicleImageThreeFileName = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageThreeUploadDate { get => showVehicleImageThreeUploadDate; set { showVehicleImageThreeUploadDate = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageThreeWarning { get => showVehicleImageThreeWarning; set { showVehicleImageThreeWarning = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFourFileName { get => showVehicleImageFourFileName; set { showVehicleImageFourFileName = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFourUploadDate { get => showVehicleImageFourUploadDate; set { showVehicleImageFourUploadDate = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFourWarning { get => showVehicleImageFourWarning; set { showVehicleImageFourWarning = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFiveFileName { get => showVehicleImageFiveFileName; set { showVehicleImageFiveFileName = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFiveUploadDate { get => showVehicleImageFiveUploadDate; set { showVehicleImageFiveUploadDate = value; OnPropertyChanged(); } }
        public bool ShowVehicleImageFiveWarning { get => showVehicleImageFiveWarning; set { showVehicleImageFiveWarning = value; OnPropertyChanged(); } }
        public string CompDesc { get => compDesc; set { compDesc = value; OnPropertyChanged(); } }
        public bool PageLoaded { get => isPageLoaded; set { isPageLoaded = value; OnPropertyChanged(); } }
        public int VehicleDownArrowRotation { get => vehicleDownArrowRotation; set{vehicleDownArrowRotation = value; OnPropertyChanged();} }
        public int DriverDownArrowRotation { get => driverDownArrowRotation; set{driverDownArrowRotation = value; OnPropertyChanged();} }
        public int ApplCountryDownArrowRotation { get => applCountryDownArrowRotation; set { applCountryDownArrowRotation = value; OnPropertyChanged(); } }
        public int PolicyTypeDownArrowRotation { get => policyTypeDownArrowRotation; set { policyTypeDownArrowRotation = value; OnPropertyChanged(); } }
        public int DurationDownArrowRotation { get => durationDownArrowRotation; set { durationDownArrowRotation = value; OnPropertyChanged(); } }
        public int ApplCountryHeightRequest { get => applCountryHeightRequest; set { applCountryHeightRequest = value; OnPropertyChanged(); } }
        public long PolUid { get => polUid; set{polUid = value; OnPropertyChanged();} }
        public string Vehicle{get => vehicle;set{vehicle = value; OnPropertyChanged();}}
        public string VehicleLbl {get => vehicleLbl;set{vehicleLbl = value; OnPropertyChanged();}}
        public string Driver {get => driver;set{driver = value; OnPropertyChanged();}}
        public string DriverLbl {get => driverLbl;set{driverLbl = value; OnPropertyChanged();}}
        public string PolicyType {get => policyType;set{policyType = value; OnPropertyChanged();}}
        public string PolicyTypeLbl {get => policyTypeLbl;set{policyTypeLbl = value; OnPropertyChanged();}}
        public string Duration {get => duration; set { duration = value; OnPropertyChanged(); } }
        public string DurationLbl {get => durationLbl; set { durationLbl = value; OnPropertyChanged(); } }
        public MobtPolicy Policy { get => policy; set { policy = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelPeriodType { get => selPeriodType; set { selPeriodType = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelectedDriver { get => selDriver; set { selDriver = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelectedVehicle { get => selVeh; set { selVeh = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelApplCntry { get => selApplCntry; set { selApplCntry = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelPolicyType { get => selPolicyType; set { selPolicyType = value; OnPropertyChanged(); } }
        public List<DropDownListItem> ListPeriodType { get => listPeriodType; set { listPeriodType = value; OnPropertyChanged(); } }
        /// <summary>
        /// Static like its field, and its setter raises no change, so bindings to it do not refresh
        /// when the list is replaced.
        /// </summary>
        public static List<MobmParameter> DefaultParamList { get => defaultParamList; set { defaultParamList = value; } }
        public ObservableCollection<DropDownListItem> ListSelDriver{get => listSelDriver;set{listSelDriver = value; OnPropertyChanged();}}
        public ObservableCollection<DropDownListItem> ListSelVehicle{get => listSelVehicle;set{listSelVehicle = value; OnPropertyChanged();}}
        public ObservableCollection<DropDownListItem> ListApplCntry{get => listApplCntry;set{listApplCntry = value; OnPropertyChanged();}}
        public List<DropDownListItem> ListPolicyType{get => policyTypeList;set{policyTypeList = value; OnPropertyChanged();}}
        
        public Color ApplCountryFrameBackgroundColor { get => applCountryFrameBackgroundColor; set { applCountryFrameBackgroundColor = value; OnPropertyChanged(); } }
        public string ChassisNumber { get => chassisNumber; set {chassisNumber = value; OnPropertyChanged();} }
        public string EngineNumber { get => engineNumber; set {engineNumber = value; OnPropertyChanged();} }
        public ObservableCollection<DropDownListItem> SelectedApplicableCountriesList { get => selectedApplicableCountriesList; set { selectedApplicableCountriesList = value; OnPropertyChanged(); } }
        public ObservableCollection<DropDownListItem> ApplicableCountryList { get => applicableCountryList; set { applicableCountryList = value; OnPropertyChanged(); } }
        public DateTime? DpkrPolFmDt { get => dpkrPolFmDt; set { dpkrPolFmDt = value; OnPropertyChanged(); } }
        public DateTime? DpkrPolToDt { get => dpkrPolToDt; set { dpkrPolToDt = value; OnPropertyChanged(); } }
        public TimeSpan? DpkrPolFmTime { get => dpkrPolFmTime; set { dpkrPolFmTime = value; OnPropertyChanged(); } }
        public TimeSpan? DpkrPolToTime { get => dpkrPolToTime; set { dpkrPolToTime = value; OnPropertyChanged(); } }
        public DateTime? DpkrPolOwnerDob { get => dpkrPolOwnerDob; set { dpkrPolOwnerDob = value; OnPropertyChanged(); } }
        public DateTime? DpkrPolAssrDob { get => dpkrPolAssrDob; set { dpkrPolAssrDob = value; OnPropertyChanged(); } }
        public DateTime? PolFmMinDt { get => polFmMinDt; set { polFmMinDt = value; OnPropertyChanged(); } }
        public bool DoCheckLocation { get => doCheckLocation; set { doCheckLocation = value; OnPropertyChanged(); } }
        public double? NetPremium { get => netPremium; set { netPremium = value; OnPropertyChanged(); } }
        public double? Si { get => si; set { si = value; OnPropertyChanged(); } }
        public bool ChkRsaYn { get => chkRsaYn; set { chkRsaYn = value; OnPropertyChanged(); } }
        public bool ChkRacYn { get => chkRacYn; set { chkRacYn = value; OnPropertyChanged(); } }
        public bool IsEnableRsa { get => isEnableRsa; set { isEnableRsa = value; OnPropertyChanged(); } }
        public bool IsEnableRac { get => isEnableRac; set { isEnableRac = value; OnPropertyChanged(); } }
        public bool IsRacVisible { get => isRacVisible; set { isRacVisible = value; OnPropertyChanged(); } }
        public bool IsPolicyTypeEnabled { get => isPolicyTypeEnabled; set { isPolicyTypeEnabled = value; OnPropertyChanged(); } }
        public bool IsApplCntryEnabled { get => isApplCntryEnabled; set { isApplCntryEnabled = value; OnPropertyChanged(); } }
        public string RsaImage { get => rsaImage; set { rsaImage = value; OnPropertyChanged(); } }
        public string RacImage { get => racImage; set { racImage = value; OnPropertyChanged(); } }
        public bool IsVehicleValueChanged { get => isVehicleValueChanged; set { isVehicleValueChanged = value; OnPropertyChanged(); } }
        public DateTime DobMaxDate  { get => dobMaxDate; set {dobMaxDate = value; OnPropertyChanged();} }
        public bool IsDriverOwnerSame { get => isDriverOwnerSame; set { isDriverOwnerSame = value; OnPropertyChanged(); } }
        public string VehiclePlateSerial { get => vehiclePlateSerial; set { vehiclePlateSerial = value; OnPropertyChanged(); } }
        public string OwnershipIDFrontImage { get => ownershipIDFrontImage; set { ownershipIDFrontImage = value; OnPropertyChanged(); } }
        public string OwnershipIDFrontFileName { get => ownershipIDFrontFileName; set { ownershipIDFrontFileName = value; OnPropertyChanged(); } }
        public string OwnershipIDFrontUploadDate { get => ownershipIDFrontUploadDate; set { ownershipIDFrontUploadDate = value; OnPropertyChanged(); } }
        public string OwnershipIDBackImage { get => ownershipIDBackImage; set { ownershipIDBackImage = value; OnPropertyChanged(); } }
        public string OwnershipIDBackFileName { get => ownershipIDBackFileName; set { ownershipIDBackFileName = value; OnPropertyChanged(); } }
        public string OwnershipIDBackUploadDate { get => ownershipIDBackUploadDate; set { ownershipIDBackUploadDate = value; OnPropertyChanged(); } }
        public string VehicleImageOneImage { get => vehicleImageOneImage; set { vehicleImageOneImage = value; OnPropertyChanged(); } }
        public string VehicleImageOneFileName { get => vehicleImageOneFileName; set { vehicleImageOneFileName = value; OnPropertyChanged(); } }
        public string VehicleImageOneUploadDate { get => vehicleImageOneUploadDate; set { vehicleImageOneUploadDate = value; OnPropertyChanged(); } }
        public string VehicleImageTwoImage { get => vehicleImageTwoImage; set { vehicleImageTwoImage = value; OnPropertyChanged(); } }
        public string VehicleImageTwoFileName { get => vehicleImageTwoFileName; set { vehicleImageTwoFileName = value; OnPropertyChanged(); } }
        public string VehicleImageTwoUploadDate { get => vehicleImageTwoUploadDate; set { vehicleImageTwoUploadDate = value; OnPropertyChanged(); } }
        public string VehicleImageThreeImage { get => vehicleImageThreeImage; set { vehicleImageThreeImage = value; OnPropertyChanged(); } }
        public string VehicleImageThreeFileName { get => vehicleImageThreeFileName; set { vehicleImageThreeFileName = value; OnPropertyChanged(); } }
        public string VehicleImageThreeUploadDate { get => vehicleImageThreeUploadDate; set { vehicleImageThreeUploadDate = value; OnPropertyChanged(); } }
        public string VehicleImageFourImage { get => vehicleImageFourImage; set { vehicleImageFourImage = value; OnPropertyChanged(); } }
        public string VehicleImageFourFileName { get => vehicleImageFourFileName; set { vehicleImageFourFileName = value; OnPropertyChanged(); } }
        public string VehicleImageFourUploadDate { get => vehicleImageFourUploadDate; set { vehicleImageFourUploadDate = value; OnPropertyChanged(); } }
        public string VehicleImageFiveImage { get => vehicleImageFiveImage; set { vehicleImageFiveImage = value; OnPropertyChanged(); } }
        public string VehicleImageFiveFileName { get => vehicleImageFiveFileName; set { vehicleImageFiveFileName = value; OnPropertyChanged(); } }
        public string VehicleImageFiveUploadDate { get => vehicleImageFiveUploadDate; set { vehicleImageFiveUploadDate = value; OnPropertyChanged(); } }
        public ObservableCollection<MobtPolImage> UploadDocumentList { get => uploadDocumentList; set { uploadDocumentList = value; OnPropertyChanged(); } }
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the page type on the base and the policy id, then creates the commands. Data is
        /// loaded separately by LoadPageDetailsAsync, which must run before handlers that write
        /// into policy.
        /// </summary>
        public PolicyViewModel(string pPageType, long polUid)
        {
            base.PageType = pPageType;
            this.PolUid = polUid;

            BackButtonClickedCommand = new Command(ExecuteBackButtonClickedCommand);
            ViewCarTappedCommand = new Command(ExecuteViewCarTappedCommand);
            VehicleSelectedCommand = new Command<DropDownListItem>(ExecuteVehicleSelectedCommand);
            ViewDriverTappedCommand = new Command(ExecuteViewDriverTappedCommand);
            DriverSelectedCommand = new Command<DropDownListItem>(ExecuteDriverSelectedCommand);
            ViewApplCountryTappedCommand = new Command(ExecuteViewApplCountryTappedCommand);
            ApplCountrySelectedCommand = new Command<DropDownListItem>(ExecuteApplCountrySelectedCommand);
            CancelCarClickedCommand = new Command(ExecuteCancelCarClickedCommand);
            CancelDriverClickedCommand = new Command(ExecuteCancelDriverClickedCommand);
            AddCarClickedCommand = new Command(ExecuteAddCarClickedCommand);
            AddDriverClickedCommand = new Command(ExecuteAddDriverClickedCommand);
            ContinueClickedCommand = new Command(ExecuteContinueClickedCommand);
            RsaTappedCommand = new Command(ExecuteRsaTappedCommand);
            RacTappedCommand = new Command(ExecuteRacTappedCommand);
            // Sends a DropDownListItem parameter to the item overload. Any other parameter, null
            // included, goes to the parameterless overload, which works from the current
            // selPolicyType.
            PolicyTypeSelectedCommand = new Command<object>(item => { if (item is DropDownListItem policyTypeItem) ExecutePolicyTypeSelectedCommand(policyTypeItem); else ExecutePolicyTypeSelectedCommand(); });
            VehicleValueChangedCommand = new Command<object>(ExecuteVehicleValueChangedCommand);
            VehicleValueUnfocusedCommand = new Command<object>(ExecuteVehicleValueUnfocusedCommand);
            CloseApplCountryListCommand = new Command(ExecuteCloseApplCountryListCommand);
            PeriodSelectedCommand = new Command(ExecutePeriodSelectedCommand);
            PolicyStartChangedCommand = new Command(ExecutePolicyStartChangedCommand);
            DeleteCarClickedCommand = new Command<string>(ExecuteDeleteCarClickedCommand);
            ViewCarClickedCommand = new Command<string>(ExecuteViewCarClickedCommand);
            DeleteDriverClickedCommand = new Command<string>(ExecuteDeleteDriverClickedCommand);
            ViewDriverClickedCommand = new Command<string>(ExecuteViewDriverClickedCommand);
            ViewDurationTapCommand = new Command(ExecuteViewDurationTapCommand);
            ViewPolicyTypeTapCommand = new Command(ExecuteViewPolicyTypeTapCommand);
            DurationSelectedCommand = new Command<DropDownListItem>(ExecuteDurationSelectedCommand);
            UploadClickedCommand = new Command(ExecuteUploadClickedCommand);
            DocumentTappedCommand = new Command<string>(ExecuteDocumentTappedCommand);
        }
        #endregion

        #region Command

        /// <summary>
        /// BackButtonClickedCommand can only be set inside this class. The other commands have
        /// public setters, so a caller may replace them after construction.
        /// </summary>
        public ICommand BackButtonClickedCommand { get; private set; }
        public ICommand ViewCarTappedCommand { set; get; }
        public ICommand VehicleSelectedCommand { set; get; }
        public ICommand ViewDriverTappedCommand { set; get; }
        public ICommand DriverSelectedCommand { set; get; }
        public ICommand ViewApplCountryTappedCommand { set; get; }
        public ICommand ApplCountrySelectedCommand { set; get; }
        public ICommand CancelCarClickedCommand { set; get; }
        public ICommand CancelDriverClickedCommand { set; get; }
        public ICommand AddCarClickedCommand { set; get; }
        public ICommand AddDriverClickedCommand { set; get; }
        public ICommand ContinueClickedCommand { set; get; }
        public ICommand RsaTappedCommand { set; get; }
        public ICommand RacTappedCommand { set; get; }
        public ICommand PolicyTypeSelectedCommand { set; get; }
        public ICommand VehicleValueChangedCommand { set; get; }
        public ICommand VehicleValueUnfocusedCommand { set; get; }
        public ICommand CloseApplCountryListCommand { set; get; }
        public ICommand PeriodSelectedCommand { set; get; }
        public ICommand PolicyStartChangedCommand { set; get; }
        public ICommand DeleteCarClickedCommand { set; get; }
        public ICommand ViewCarClickedCommand { set; get; }
        public ICommand DeleteDriverClickedCommand { set; get; }
        public ICommand ViewDriverClickedCommand { set; get; }
        public ICommand ViewDurationTapCommand { set; get; }
        public ICommand ViewPolicyTypeTapCommand { set; get; }
        public ICommand DurationSelectedCommand { set; get; }
        public ICommand UploadClickedCommand { set; get; }
        public ICommand DocumentTappedCommand { set; get; }
        #endregion

        #region Command Execute
        /// <summary>
        /// Checks the page in a fixed order and stops at the first failure: the message goes into
        /// PageError, IsPageError is raised and IsBusy is cleared. The order decides which message
        /// appears when several fields are wrong. When every check passes, it saves through
        /// SavePolicyDetailsAsync and opens the summary page.
        /// </summary>
        private async void ExecuteContinueClickedCommand()
        {
            // Created only after the checks, so the early returns have nothing to release. The
            // finally block disposes it after the save and navigation, or after an exception.
            IProgressDialog progressDialog = null;
            try
            {
                // A blank value or the literal "NA" skips the format check. Other values are
                // trimmed first, so " AB12 " is tested as "AB12".
                if (ChassisNumber != "NA" && ChassisNumber!= null && !string.IsNullOrWhiteSpace(ChassisNumber))
                {
                    if (!ChassisNumber.Trim().IsAlphaNumeric())
                    {
                        base.PageError = AppResources.InvalidChassisNumErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                }

                if (EngineNumber != "NA" && EngineNumber != null && !string.IsNullOrWhiteSpace(EngineNumber))
                {
                    if (!EngineNumber.Trim().IsAlphaNumeric())
                    {
                        base.PageError = AppResources.InvalidEngineNumErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }

                }
                #region

                // A driver counts as picked when its Description is non-blank and not the
                // "selectdrivers" key. On failure DriverLbl returns to that key; on success it
                // takes the Driver display text.
                if (string.IsNullOrWhiteSpace(selDriver?.Description) || selDriver?.Description == "selectdrivers")
                {
                    base.PageError = AppResources.SelDrvErrMsg;
                    IsPageError = true;
                    IsBusy = false;

                    DriverLbl = "selectdrivers";

                    return;
                }
                else
                {
                    DriverLbl = Driver;
                }

                // Same rule for the vehicle, using the "selectvehicle" key.
                if (string.IsNullOrWhiteSpace(selVeh?.Description)  || selVeh?.Description == "selectvehicle")
                {
                    base.PageError = AppResources.SelVehErrMsg;
                    IsPageError = true;
                    IsBusy = false;

                    VehicleLbl = "selectvehicle";

                    return;
                }
                else
                {
                    VehicleLbl = Vehicle;
                }

                // Same rule for the period, using the "selperiod" key. A failure reports
                // SelPolTypeErrMsg.
                if (string.IsNullOrWhiteSpace(selPeriodType?.Description) || selPeriodType?.Description == "selperiod")
                {
                    base.PageError = AppResources.SelPolTypeErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    DurationLbl = "selperiod";
                    return;
                }
                else
                {
                    DurationLbl = Duration;
                }


                // A "Monthly" code needs only a start date. Every other code needs both dates, a
                // start no later than the end, and a gap of at most 365 whole days.
                if (selPeriodType?.Code == "Monthly")
                {
                    if (DpkrPolFmDt == null)
                    {
                        base.PageError = AppResources.SelStartDtErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                }
                else
                {
                    if (DpkrPolFmDt == null)
                    {
                        base.PageError = AppResources.SelStartDtErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }

                    if (DpkrPolToDt == null)
                    {
                        base.PageError = AppResources.SelToDtErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }

                    if (DpkrPolFmDt > DpkrPolToDt)
                    {
                        base.PageError = AppResources.FromDateErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }

                    // TimeSpan.Days counts whole days, so the time of day matters. A start at noon
                    // and an end 365 days later at 11:00 give 364. A start of 1 March and an end
                    // of 1 March the next year give 366 when a 29 February lies between, and that
                    // fails.
                    if ((DpkrPolToDt.Value - DpkrPolFmDt.Value).Days > 365)
                    {
                        base.PageError = AppResources.DayErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                }
                // Start Vehicle Value Validation
                if (App.PolProdCode.Value == 2)
                {
                    // The vehicle value is checked only when App.PolProdCode is 2. Reading Value
                    // throws when PolProdCode is null, and the catch below logs that without
                    // telling the user. A null PolVehValue prints as an empty string, so this test
                    // is a null check.
                    if (string.IsNullOrWhiteSpace(Policy.PolVehValue.ToString()))
                    {
                        base.PageError = AppResources.VehValueErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                    // Zero and negative values are refused with NegativeValueErrMsg.
                    if(Policy.PolVehValue <= 0)
                    {
                        base.PageError = AppResources.NegativeValueErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                }
                // End Vehicle Value Validation

                //Start Driver Owner DOB Validation

                if (string.IsNullOrWhiteSpace(DpkrPolOwnerDob.ToString()))
                {
                    // A null DateTime? prints as an empty string, so this branch fires when no
                    // owner birth date is set; the next test does the same for the driver.
                    base.PageError = AppResources.OwnerDobErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                if (string.IsNullOrWhiteSpace(DpkrPolAssrDob.ToString()))
                {
                    base.PageError = AppResources.DriverDobErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                // Whole days are divided by 365.2425 as a decimal, giving fractional years. For
                // example, 7670 days give about 20.9997, which fails the 21 limit, and 7671 days
                // pass.
                var dOwnerAge = (int)(DateTime.Now.Date - DpkrPolOwnerDob.Value.Date).Days / 365.2425m;

                if (dOwnerAge < 21)
                {
                    base.PageError = AppResources.OwnerAgeErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                // Same sum with a 16-year limit: 5843 days give about 15.998 and fail, and 5844
                // days pass.
                var assrYear = (int)(DateTime.Now.Date - DpkrPolAssrDob.Value.Date).Days / 365.2425m;

                if (assrYear < 16)
                {
                    base.PageError = AppResources.AssuredAgeErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                // Copied into policy only after both ages pass, so a failed check leaves the
                // policy's stored birth dates as they were.
                policy.PolOwnerDob = DpkrPolOwnerDob.Value;
                policy.PolAssrDob = DpkrPolAssrDob.Value;
                //End Driver Owner DOB Validation



                #region Ownership ID Front Image Validation

                if (string.IsNullOrWhiteSpace(OwnershipIDFrontImage))
                {
                    // Required images are checked in this order: front ID, back ID, then vehicle
                    // images one to five. The first blank slot is reported.
                    // ExecuteUploadClickedCommand repeats the same checks with the same messages.
                    base.PageError = AppResources.FrontIDImageErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                #endregion

                #region Ownership ID Back Image Validation

                if (string.IsNullOrWhiteSpace(OwnershipIDBackImage))
                {
                    base.PageError = AppResources.BackIDImageErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }


                #endregion

                #region Vehicle Image Validation
                if (string.IsNullOrWhiteSpace(VehicleImageOneImage))
                {
                    base.PageError = AppResources.VehImageOneErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(VehicleImageTwoImage))
                    {
                        base.PageError = AppResources.VehImageTwoErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(VehicleImageThreeImage))
                        {
                            base.PageError = AppResources.VehImageThreeErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(VehicleImageFourImage))
                            {
                                base.PageError = AppResources.VehImageFourErrMsg;
                                IsPageError = true;
                                IsBusy = false;
                                return;
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(VehicleImageFiveImage))
                                {
                                    base.PageError = AppResources.VehImageFiveErrMsg;
                                    IsPageError = true;
                                    IsBusy = false;
                                    return;
                                }
                            }
                        }
                    }
                }
                #endregion
                #endregion

                // Checks end here. The policy is saved under the loading dialog, released in finally,
                // and its summary opens.
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    // IsBusy is cleared before this dialog opens. SavePolicyDetailsAsync then sets
                    // IsBusy again and may open its own dialog while it runs.
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }
                // On success, SavePolicyDetailsAsync has set PolUid from the reply, so the summary
                // page gets the saved id. On false the page stays where it is.
                if (await SavePolicyDetailsAsync())
                    await Application.Current.MainPage.Navigation.PushAsync(new Views.SummaryPage(PolUid, PageType, null));
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and nothing else is done, so the user sees no message
                // from this handler.
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
            finally
            {
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
        }

        /// <summary>
        /// Opens or closes the vehicle list, but first requires a period and its dates. A missing
        /// period gives SelPolDurErrMsg. A missing start date, or a missing end date for a
        /// non-"Monthly" code, gives SelStartDtErrMsg. The driver and country open handlers use
        /// this same gate.
        /// </summary>
        private void ExecuteViewCarTappedCommand()
        {
            try
            {
                if (selPeriodType != null && !string.IsNullOrWhiteSpace(selPeriodType.Code))
                {
                    if (selPeriodType.Code == "Monthly")
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                    else
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                        if (DpkrPolToDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                }
                else
                {
                    base.PageError = AppResources.SelPolDurErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                // Closes the driver, country, policy type and duration lists before the vehicle
                // list is toggled.
                ShowDriversList = false;
                ShowApplCountryList = false;
                ShowPolicyTypeList = false;
                ShowDurationList = false;
                ShowDriversList = false;

                // Inverts the current state. The arrow becomes 0 when the list ends hidden and -90
                // when it ends shown.
                ShowVehicleList = ShowVehicleList == false;
                VehicleDownArrowRotation = showVehicleList == false ? 0 : -90;
            }
            catch (Exception ex)
            {
                _=CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads the picked vehicle's detail. When the reply has a non-blank OwnVehCd, the handler
        /// shows the vehicle, takes its chassis and engine numbers and refills the five vehicle
        /// image slots; otherwise the pick is replaced by an empty item. Both outcomes store the
        /// pick's code and description in policy and close the list.
        /// </summary>
        private async void ExecuteVehicleSelectedCommand(DropDownListItem item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                // The dialog opens when the ShowProgressDialog resource is "yes" in any letter
                // case. GetVehicalDetailAsync opens another dialog inside this one while the
                // detail loads.
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // A null item leaves the current pick unchanged.
                if (item == null)
                {
                    IsBusy = false;
                    return;
                }

                ShowDriversList = false;
                ShowApplCountryList = false;

                // The item's Code is sent as the id query value.
                var vehInfo = await GetVehicalDetailAsync(item.Code);

                if (vehInfo != null && !string.IsNullOrWhiteSpace(vehInfo.OwnVehCd))
                {
                    Vehicle = item.Name;
                    selVeh = item;
                    VehicleLbl = item.Code;
                    ChassisNumber = vehInfo.VehChassisNo;
                    EngineNumber = vehInfo.VehEngNo;
                    // All five vehicle image slots are cleared (flags, image, file name and date)
                    // before filling. This keeps the previous vehicle's images from carrying over
                    // to a vehicle that lacks some.
                    ShowVehicleImageOneFileName = false;
                    ShowVehicleImageOneUploadDate = false;
                    ShowVehicleImageOneWarning = false;
                    ShowVehicleImageTwoFileName = false;
                    ShowVehicleImageTwoUploadDate = false;
                    ShowVehicleImageTwoWarning = false;
                    ShowVehicleImageThreeFileName = false;
                    ShowVehicleImageThreeUploadDate = false;
                    ShowVehicleImageThreeWarning = false;
                    ShowVehicleImageFourFileName = false;
                    ShowVehicleImageFourUploadDate = false;
                    ShowVehicleImageFourWarning = false;
                    ShowVehicleImageFiveFileName = false;
                    ShowVehicleImageFiveUploadDate = false;
                    ShowVehicleImageFiveWarning = false;
                    VehicleImageOneImage = null;
                    VehicleImageTwoImage = null;
                    VehicleImageThreeImage = null;
                    VehicleImageFourImage = null;
                    VehicleImageFiveImage = null;
                    VehicleImageOneFileName = null;
                    VehicleImageTwoFileName = null;
                    VehicleImageThreeFileName = null;
                    VehicleImageFourFileName = null;
                    VehicleImageFiveFileName = null;
                    VehicleImageOneUploadDate = null;
                    VehicleImageTwoUploadDate = null;
                    VehicleImageThreeUploadDate = null;
                    VehicleImageFourUploadDate = null;
                    VehicleImageFiveUploadDate = null;

                    // Each slot takes the first list entry of its VImgType, SIDEIMAGEONE to
                    // SIDEIMAGEFIVE. It uses Image when non-blank and FileUrl otherwise. A type
                    // with neither leaves the slot null, which the Continue and upload checks then
                    // reject.
                    if (vehInfo.ListMobtVehImage != null && vehInfo.ListMobtVehImage.Any())
                    {
                        #region Vehicle Image One
                        if (vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEONE").FirstOrDefault() != null)
                        {
                            if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEONE").FirstOrDefault().Image) == false)
                            {
                                VehicleImageOneImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEONE").FirstOrDefault().Image;
                            }
                            else if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEONE").FirstOrDefault().FileUrl) == false)
                            {
                                VehicleImageOneImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEONE").FirstOrDefault().FileUrl;
                            }
                        }
                        #endregion
                        #region Vehicle Image Two
                        if (vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETWO").FirstOrDefault() != null)
                        {
                            if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETWO").FirstOrDefault().Image) == false)
                            {
                                VehicleImageTwoImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETWO").FirstOrDefault().Image;
                            }
                            else if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETWO").FirstOrDefault().FileUrl) == false)
                            {
                                VehicleImageTwoImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETWO").FirstOrDefault().FileUrl;
                            }
                        }
                        #endregion
                        #region Vehicle Image Three
                        if (vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETHREE").FirstOrDefault() != null)
                        {
                            if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETHREE").FirstOrDefault().Image) == false)
                            {
                                VehicleImageThreeImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETHREE").FirstOrDefault().Image;
                            }
                            else if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETHREE").FirstOrDefault().FileUrl) == false)
                            {
                                VehicleImageThreeImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGETHREE").FirstOrDefault().FileUrl;
                            }
                        }
                        #endregion
                        #region Vehicle Image Four
                        if (vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFOUR").FirstOrDefault() != null)
                        {
                            if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFOUR").FirstOrDefault().Image) == false)
                            {
                                VehicleImageFourImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFOUR").FirstOrDefault().Image;
                            }
                            else if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFOUR").FirstOrDefault().FileUrl) == false)
                            {
                                VehicleImageFourImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFOUR").FirstOrDefault().FileUrl;
                            }
                        }
                        #endregion
                        #region Vehicle Image Five
                        if (vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFIVE").FirstOrDefault() != null)
                        {
                            if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFIVE").FirstOrDefault().Image) == false)
                            {
                                VehicleImageFiveImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFIVE").FirstOrDefault().Image;
                            }
                            else if (string.IsNullOrWhiteSpace(vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFIVE").FirstOrDefault().FileUrl) == false)
                            {
                                VehicleImageFiveImage = vehInfo.ListMobtVehImage.Where(x => x.VImgType == "SIDEIMAGEFIVE").FirstOrDefault().FileUrl;
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // Replaces the pick with a fresh item and blanks the display text, so a failed
                    // lookup does not keep the previous vehicle.
                    selVeh = new DropDownListItem();
                    Vehicle = "";
                }

                DdliSelectedVehicle = selVeh;
                // A null code or description is stored as an empty string rather than null.
                policy.PolOwnVehCd = selVeh.Code != null ? selVeh.Code : "";
                policy.PolOwnVehCdDscp = selVeh.Description != null ? selVeh.Description : "";
                VehicleDownArrowRotation = -90;
                ShowVehicleList = false;

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same period and date gate as the vehicle list. It then closes the vehicle list
        /// alone before toggling the driver list.
        /// </summary>
        private void ExecuteViewDriverTappedCommand()
        {
            try
            {
                if (selPeriodType != null && !string.IsNullOrWhiteSpace(selPeriodType.Code))
                {
                    if (selPeriodType.Code == "Monthly")
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                    else
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                        if (DpkrPolToDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                }
                else
                {
                    base.PageError = AppResources.SelPolDurErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }
                ShowVehicleList = false;

                ShowDriversList = ShowDriversList == false;
                DriverDownArrowRotation = showDriversList == false ? 0 : -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes the picked driver, clears both birth dates and both ID image slots, and loads the
        /// driver detail. A detail with a non-blank ClientNo supplies the driver birth date. When
        /// IsDriverOwnerSame is set, it also supplies the owner birth date and the ID images.
        /// Otherwise the pick is replaced by an empty item.
        /// </summary>
        private async void ExecuteDriverSelectedCommand(DropDownListItem item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (item == null)
                {
                    IsBusy = false;
                    return;
                }

                // Set before the lookup so the page shows the pick at once. It is set again from
                // selDriver at the end, which differs from item only when the lookup fails.
                DdliSelectedDriver = item;

                DriverDownArrowRotation = -90;
                ShowDriversList = false;
                Driver = item.Name;
                selDriver = item;


                DriverLbl = item.Code;


                // Cleared before the lookup, so a failed lookup leaves both birth dates empty for
                // the Continue checks to report.
                DpkrPolOwnerDob = null;
                DpkrPolAssrDob = null;

                ShowOwnershipIDFrontFileName = false;
                ShowOwnershipIDFrontUploadDate = false;
                ShowOwnershipIDFrontWarning = false;
                ShowOwnershipIDBackFileName = false;
                ShowOwnershipIDBackUploadDate = false;
                ShowOwnershipIDBackWarning = false;

                OwnershipIDFrontImage = null;
                OwnershipIDFrontFileName = null;
                OwnershipIDFrontUploadDate = null;
                OwnershipIDBackImage = null;
                OwnershipIDBackFileName = null;
                OwnershipIDBackUploadDate = null;

                var DriverInformation = await GetDriverDetailAsync(item.Code);

                if (DriverInformation != null && !string.IsNullOrWhiteSpace(DriverInformation.ClientNo))
                {
                    DpkrPolAssrDob = DriverInformation.BirthDate;
                    // BirthDate.Value throws when the detail has no birth date. The catch logs it,
                    // leaving the driver shown on the page but policy.PolDrvId not updated.
                    policy.PolAssrDob = DriverInformation.BirthDate.Value;

                    if (IsDriverOwnerSame)
                    {
                        DpkrPolOwnerDob = DriverInformation.BirthDate;
                        policy.PolOwnerDob = DriverInformation.BirthDate.Value;

                        OwnershipIDFrontImage = DriverInformation.FrontIdImage;
                        OwnershipIDBackImage = DriverInformation.BackIdImage;
                    }
                }
                else
                {
                    selDriver = new DropDownListItem();
                    Driver = "";
                }

                DdliSelectedDriver = selDriver;
                // A null code or description is stored as an empty string.
                policy.PolDrvId = selDriver.Code != null ? selDriver.Code : "";
                policy.PolDrvIdDscp = selDriver.Description != null ? selDriver.Description : "";
                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same period and date gate as the vehicle list. It then closes the vehicle,
        /// driver, policy type and duration lists and toggles the country list.
        /// </summary>
        private void ExecuteViewApplCountryTappedCommand()
        {
            try
            {
                if (selPeriodType != null && !string.IsNullOrWhiteSpace(selPeriodType.Code))
                {
                    if (selPeriodType.Code == "Monthly")
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                    else
                    {
                        if (DpkrPolFmDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                        if (DpkrPolToDt == null)
                        {
                            base.PageError = AppResources.SelStartDtErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                    }
                }
                else
                {
                    base.PageError = AppResources.SelPolDurErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }
                ShowVehicleList = false;
                ShowDriversList = false;
                ShowPolicyTypeList = false;
                ShowDurationList = false;
                ShowDriversList = false;

                ShowApplCountryList = ShowApplCountryList == false;
                ApplCountryDownArrowRotation = showApplCountryList == false ? 0 : -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Appends a country pick to selectedApplicableCountriesList, or every available country
        /// for the "ALL" code. PolCovCntry is then rebuilt: "ALL" when a picked item's
        /// DescriptionAr is "ALL", otherwise the picked codes joined by commas, so picks with codes
        /// X then Y give "X,Y".
        /// </summary>
        private void ExecuteApplCountrySelectedCommand(DropDownListItem country)
        {
            try
            {
                if (country == null)
                {
                    return;
                }
                else
                {
                    selApplCntry = country;

                    // For "ALL", the available countries come from applicableCountryList when it
                    // has items, and from CommonVariables.CoverCountryList otherwise.
                    if (selApplCntry.Code == "ALL")
                    {
                        if (applicableCountryList != null && applicableCountryList.Any())
                        {
                            foreach (DropDownListItem ddlCntry in applicableCountryList)
                            {
                                selectedApplicableCountriesList.Add(ddlCntry);
                            }
                        }
                        else
                        {
                            if (CommonVariables.CoverCountryList != null && CommonVariables.CoverCountryList.Any())
                            {
                                foreach (DropDownListItem ddlCntry in CommonVariables.CoverCountryList)
                                {
                                    selectedApplicableCountriesList.Add(ddlCntry);
                                }
                            }
                        }
                    }
                    else
                    {
                        selectedApplicableCountriesList.Add(selApplCntry);
                    }
                    // The "ALL" test reads DescriptionAr, not Code. After the swaps made when the
                    // list is filled, DescriptionAr holds what Name held in the source list.
                    string[] countries = selectedApplicableCountriesList.Select(x => x.DescriptionAr).ToArray();

                    // Collects the items for the codes in PolCovCntry, keeping their order. A code
                    // with no matching item is skipped. This must run before PolCovCntry
                    // is reassigned below, so it reflects the value stored before this selection.
                    var storedCountries = (policy.PolCovCntry ?? "").Split(new [] { ',' }).Select(x => applicableCountryList.Where(y => y.Code == x).FirstOrDefault()).Where(x => x != null).ToList();
                    // Because storedCountries is taken from the stored value, CompDesc shows the
                    // countries from before this pick; the new pick appears in the text after the
                    // next selection.
                    CompDesc = string.Join(AppResources.CoveredStatesSeperator, storedCountries.Select(x => x.Name));
                   

                    if (countries.Contains("ALL"))
                    {
                        policy.PolCovCntry = "ALL";
                    }
                    else
                    {
                        policy.PolCovCntry = string.Join(",", selectedApplicableCountriesList.Select(x => x.Code));
                    }
                    
                }
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Resizes the country area to fit the available list and closes it. It is public async
        /// void, and LoadPageDetailsAsync starts it through CloseApplCountryListCommand without
        /// waiting. With no countries nothing changes.
        /// </summary>
        public async void ExecuteCloseApplCountryListCommand()
        {
            int height;
            int totalApplCountries;
            try
            {
                totalApplCountries = ApplicableCountryList != null ? ApplicableCountryList.Count() : 0;

                if (totalApplCountries > 0)
                {
                    // 35 per country plus 20 up to five countries: two give 90, five give 195. Six
                    // or more also give the 195 cap, so the formula and the cap meet at five.
                    height = (totalApplCountries <= 5) ? (totalApplCountries * 35) + 20 : 195;

                    // The 150 ms wait makes the height and closed state land after the caller has
                    // moved on. In page load, this comes after ApplCountryHeightRequest is set to
                    // 45 there, so the computed height is the one that stays.
                    await Task.Delay(150);
                    
                    ApplCountryHeightRequest = height;
                    
                    ShowApplCountryList = false;
                    ApplCountryDownArrowRotation = -90;

                    // Written through the property, so the view is told that the country choice is
                    // disabled.
                    IsApplCntryEnabled = false;
                }

            }
            catch (Exception ex)
            {
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
            
        }

        private void ExecuteCancelDriverClickedCommand()
        {
            try
            {
                // Closes the driver list with the arrow set as after a pick, and keeps the current
                // pick.
                ShowDriversList = false;
                DriverDownArrowRotation = -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        private void ExecuteCancelCarClickedCommand()
        {
            try
            {
                // Closes the vehicle list with the arrow set as after a pick, and keeps the
                // current pick.
                ShowVehicleList = false;
                VehicleDownArrowRotation = -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }

        }

        /// <summary>
        /// Opens the add-vehicle view and, when it returns a boxed true, reloads the vehicle list.
        /// Any other result, null or false included, changes nothing. An empty reload shows
        /// CarListErrorMsg.
        /// </summary>
        private async void ExecuteAddCarClickedCommand()
        {
            IProgressDialog progressDialog = null;
            var result = default(object);
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                result = await NavigationService.GoToAddVehicleView(PolUid, schemaName, compCode, compBrnchCode, userName);

                // Equals(true) holds only for a boxed bool true; a string "true" does not match.
                if (result != null && result.Equals(true))
                {
                    ListSelVehicle = await LoadVehicleListAsync();
                    if (ListSelVehicle == null || !ListSelVehicle.Any())
                    {
                        base.PageError = AppResources.CarListErrorMsg;
                        IsPageError = true;
                    }
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow for drivers: opens the add-driver view and reloads the driver list on a true
        /// result, showing DriverListErrorMsg when the reload is empty.
        /// </summary>
        private async void ExecuteAddDriverClickedCommand()
        {
            IProgressDialog progressDialog = null;
            var result = default(object);
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                result = await NavigationService.GoToAddDriverView(PolUid, schemaName, compCode, compBrnchCode, userName);

                if (result != null && result.Equals(true))
                {
                    ListSelDriver = await LoadDriverListAsync();
                    if (ListSelDriver == null || !ListSelDriver.Any())
                    {
                        base.PageError = AppResources.DriverListErrorMsg;
                        IsPageError = true;
                    }
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the RSA prompt only when the ShowProgressDialog resource is "yes". With any other
        /// value the tap does nothing.
        /// </summary>
        private async void ExecuteRsaTappedCommand()
        {
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    await this.PromoptRoadServicesAsync();
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the RSA tap, opening the RAC prompt method below.
        /// </summary>
        private async void ExecuteRacTappedCommand()
        {
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    await this.PromoptVeldetroMobileAssistAsync();
                }
            }
            catch (Exception ex)
            {
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the current selPolicyType to policy when the command parameter is not a
        /// DropDownListItem. With a type set, it copies the code and description, sets PolPolType,
        /// and works out Si. With no type, it stores "1" and FullComprehensive. It then calls
        /// LoadPolicyAmountAsync and resets RSA and RAC as the item overload does.
        /// </summary>
        private async void ExecutePolicyTypeSelectedCommand()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (selPolicyType != null)
                {
                    policy.PolTypCrcd = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Code) == false ? selPolicyType.Code : null;
                    policy.PolTypCrcdPtype = policy.PolTypCrcdPtype = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Code) == false ? selPolicyType.Code : null;
                    policy.PolTypCrcdPdscp = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Description) == false ? selPolicyType.Description : null;

                    // PolPolType is "2" for "IN" or a blank code, and "1" for any other code.
                    policy.PolPolType = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Code) == false  && selPolicyType.Code != "IN" ? "1" : "2";

                    // For a non-"IN" type with a vehicle value of at least 500000, Si is the value
                    // times the first part of the rate reply; otherwise Si is the value itself. A
                    // value of 600000 and a reply of "1.2_3" give 720000. A reply without '_'
                    // leaves Si unchanged.
                    if (!string.IsNullOrWhiteSpace(policy.PolTypCrcdPtype) && policy.PolTypCrcdPtype != "IN" && policy.PolVehValue > 0 && policy.PolVehValue >= 500000)
                    {
                        string value = await GetPolScopeRateAsync();

                        if (!String.IsNullOrWhiteSpace(value) && value.Contains("_"))
                        {
                            string[] parts = value.Split('_');

                            if (!string.IsNullOrWhiteSpace(parts[0]))
                            {
                                this.Si = Convert.ToDouble(policy.PolVehValue) * Convert.ToDouble(parts[0]);
                            }
                        }
                    }
                    else
                    {
                        this.Si = policy.PolVehValue != null ? Convert.ToDouble(policy.PolVehValue) : (double?)null;
                    }
                }
                else
                {
                    // With no type selected, the policy gets code "1" and the FullComprehensive
                    // text, and PolPolType "1".
                    policy.PolTypCrcd = "1";
                    policy.PolTypCrcdPtype = policy.PolTypCrcdPtype = "1";
                    policy.PolTypCrcdPdscp = AppResources.FullComprehensive;

                    policy.PolPolType = "1";
                }

                await LoadPolicyAmountAsync();

                // When IsPolicyTypeEnabled is true, an "fc" or "1" code (trimmed, any case) checks
                // RSA and unchecks RAC if RSA is enabled, and any other code unchecks both.
                // Code.Trim() throws for a null code, and the catch logs it.
                if (isPolicyTypeEnabled)
                {
                    if (selPolicyType != null && !string.IsNullOrWhiteSpace(selPolicyType.Code.Trim().ToLower()) && (selPolicyType.Code.Trim().ToLower() == "fc" || selPolicyType.Code.Trim().ToLower() == "1"))
                    {
                        if(IsEnableRsa)
                        {
                            ChkRsaYn = true;
                            ChkRacYn = false;
                        }
                    }
                    else
                    {
                        ChkRsaYn = false;
                        ChkRacYn = false;
                    }
                }

                PolicyTypeDownArrowRotation = -90;
                ShowPolicyTypeList = false;
                // With no type selected, the label falls back to the type stored on the policy.
                PolicyType = selPolicyType != null ? selPolicyType.Description : policy.PolTypCrcdPdscp;

                PolicyTypeLbl = selPolicyType != null ? selPolicyType.Code : policy.PolTypCrcd;

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs on each edit of the vehicle value once the page is loaded. A non-"IN" type with a
        /// positive value starts CheckScopeOfCoverAsync without awaiting it, so its messages and
        /// vehicle clearing arrive after this handler has closed its dialog. Otherwise Si becomes
        /// the value, or null. It then marks the value as changed for the unfocus handler.
        /// </summary>
        private void ExecuteVehicleValueChangedCommand(object item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // Edits made before PageLoaded is set are ignored, including the change flag the
                // unfocus handler waits for.
                if (this.isPageLoaded == false)
                {
                    IsBusy = false;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(policy.PolTypCrcdPtype) &&
                    policy.PolTypCrcdPtype != "IN" && policy.PolVehValue > 0)
                {
                    _ = CheckScopeOfCoverAsync(policy.PolTypCrcdPtype);
                }
                else
                {
                    this.Si = policy.PolVehValue != null ? Convert.ToDouble(policy.PolVehValue.Value) : (double?)null;
                }
                

                this.IsVehicleValueChanged = true;

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// When the value field loses focus after an edit, decides whether RAC stays offered. The
        /// limit is 65000 while RAC is hidden and 85000 while it is visible. A value of 70000 keeps
        /// a visible RAC, but once RAC is hidden the same 70000 is over 65000 and keeps it hidden.
        /// Within the limit, RAC is enabled, its image follows ChkRacYn and its visibility follows
        /// the agent's AgtRacTmaYn.
        /// </summary>
        private async void ExecuteVehicleValueUnfocusedCommand(object item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (!this.isVehicleValueChanged)
                {
                    IsBusy = false;
                    return;
                }

                // A missing policy or value returns before any dialog opens.
                if (this.policy == null || this.policy.PolVehValue == null)
                    return;

                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // double.Parse reads back the value's own ToString, so both use the same culture
                // and the number round-trips.
                if ((this.IsRacVisible == false && double.Parse(this.policy.PolVehValue.ToString()) > 65000)
                    || (this.IsRacVisible && double.Parse(this.policy.PolVehValue.ToString()) > 85000))
                {
                    this.ChkRacYn = false;
                    this.IsEnableRac = false;
                    this.IsRacVisible = false;
                }
                else
                {
                    this.IsEnableRac = true;
                    this.RacImage = this.ChkRacYn ? "checkbox_checked.png" : "checkbox_unchecked.png";
                    this.IsRacVisible = CommonVariables.SelAgent != null ? CommonVariables.SelAgent.AgtRacTmaYn : false;
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies selPeriodType, the period picker's current item, to policy and the labels. "1Y"
        /// sets the start to now and the end twelve months later and refills the country lists.
        /// "1M" leaves both dates, and any other code clears the end date. A null selPeriodType
        /// changes only IsBusy and the dialog.
        /// </summary>
        private async void ExecutePeriodSelectedCommand()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (selPeriodType != null)
                {
                    policy.PolPeriod = selPeriodType.Code;
                    policy.PolPeriodPtype = selPeriodType.Code;
                    policy.PolPeriodPdscp = selPeriodType.Description;

                    DurationDownArrowRotation = -90;
                    ShowDurationList = false;
                    Duration = selPeriodType.Description;

                    DurationLbl = selPeriodType.Code;

                    if (policy.PolPeriod != null && policy.PolPeriod.ToString() == "1Y")
                    {
                        // DateTime.Now keeps the time of day, so the start carries the current
                        // time and the end the same time twelve months on.
                        DpkrPolFmDt = DateTime.Now;
                        DpkrPolToDt = DpkrPolFmDt.Value.AddMonths(12);
                        // Written to the field, so IsApplCntryEnabled raises no change here.
                        // SavePolicyDetailsAsync still reads the new value.
                        isApplCntryEnabled = true;
                    }
                    else if (policy.PolPeriod != null && policy.PolPeriod.ToString() != "1M")
                    {
                        DpkrPolToDt = null;
                        isApplCntryEnabled = false;
                    }
                    else
                    {
                        isApplCntryEnabled = false;
                    }

                    if (isApplCntryEnabled)
                    {
                        selectedApplicableCountriesList.Clear();
                        applicableCountryList.Clear();

                        // A blank compCode skips the refill and leaves both lists empty after the
                        // Clear calls above.
                        if (string.IsNullOrWhiteSpace(compCode) == false)
                        {
                            // Name and DescriptionAr are swapped on the shared item objects of
                            // CommonVariables.CoverCountryList, so each refill flips them again.
                            // After two refills the items hold their first values again, and page
                            // load does one flip too. Code that reads either field must allow for
                            // the current flip state.
                            foreach (DropDownListItem ddlCntry in CommonVariables.CoverCountryList)
                            {
                                var tempValue = ddlCntry.Name;
                                ddlCntry.Name = ddlCntry.DescriptionAr;
                                ddlCntry.DescriptionAr = tempValue;
                                applicableCountryList.Add(ddlCntry);
                            }

                            // The first CoverCountryList item becomes the default pick. Indexing
                            // [0] throws on an empty list; the catch logs it after the lists have
                            // already been cleared.
                            string[] Countries = { CommonVariables.CoverCountryList[0].DescriptionAr };
                            DropDownListItem dfltItem = CommonVariables.CoverCountryList.Where(item => Countries.Contains(item.DescriptionAr)).FirstOrDefault();
                            selectedApplicableCountriesList.Add(dfltItem);

                            // CompDesc lists the names of all available countries, not just the
                            // default pick.
                            CompDesc = string.Join(AppResources.CoveredStatesSeperator, applicableCountryList.Select(x => x.Name));
                        }

                        
                    }
                }


                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Recomputes the end date as twelve months after the new start. It needs both dates and
        /// refuses a gap over 365 whole days. The gap is measured against the end date from before
        /// this change. AddMonths(12) from 29 February lands on 28 February.
        /// </summary>
        private async void ExecutePolicyStartChangedCommand()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (DpkrPolFmDt == null || DpkrPolToDt == null)
                {
                    IsBusy = false;
                    return;
                }

                if ((DpkrPolToDt.Value - DpkrPolFmDt.Value).Days > 365)
                {
                    base.PageError = AppResources.DayErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                if (progressDialog == null && AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (DpkrPolFmDt != null)
                {
                    // The policy start is written first, and the end is then derived from
                    // policy.PolPolFmDt rather than from the picker.
                    policy.PolPolFmDt = DpkrPolFmDt.Value;

                    DpkrPolToDt = policy != null && policy.PolPolFmDt != null ? policy.PolPolFmDt.Value.AddMonths(12) : (DateTime?)null;
                }
                else
                {
                    policy.PolPolFmDt = DateTime.Now.Date;
                    DpkrPolFmDt = policy.PolPolFmDt;

                    DpkrPolToDt = policy != null && policy.PolPolFmDt != null ? policy.PolPolFmDt.Value.AddMonths(12) : (DateTime?)null;
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the vehicle code through RemoveDataAsync, and reloads the
        /// list. Declining returns with nothing removed. RemoveDataAsync gives -1 when the server
        /// call fails, which also stops here. It gives 0 after an exception, which falls through to
        /// the reload.
        /// </summary>
        private async void ExecuteDeleteCarClickedCommand(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (item == null)
                {
                    IsBusy = false;
                    return;
                }

                var vehCd = item;
                StringBuilder builder = new StringBuilder();

                builder.AppendLine(AppResources.DeleteVehConfirmationMsg);

                // The confirmation text is the resource message plus a line break from AppendLine.
                bool confirmed = await NavigationService.DisplayConfirmAlert(builder.ToString());

                if (!confirmed)
                {
                    IsBusy = false;
                    if (progressDialog != null) { progressDialog.Dispose(); }
                    return;
                }

                if (await RemoveDataAsync(vehCd) == -1)
                {
                    IsBusy = false;
                    if (progressDialog != null) { progressDialog.Dispose(); }
                    return;
                }

                ListSelVehicle = await LoadVehicleListAsync();

                if (ListSelVehicle == null || !ListSelVehicle.Any())
                {
                    base.PageError = AppResources.CarListErrorMsg;
                    IsPageError = true;
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the vehicle view for an existing code together with the whole policy, then reloads
        /// the vehicle list whatever the view returned. A blank code does nothing.
        /// </summary>
        private async void ExecuteViewCarClickedCommand(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    if (AppResources.ShowProgressDialog.ToLower() == "yes")
                    {
                        IsBusy = true;
                        progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                    }

                    await NavigationService.GoToAddVehicleView(policy, schemaName, compCode, compBrnchCode, userName, item);
                    ListSelVehicle = await LoadVehicleListAsync();

                    IsBusy = false;

                    if (progressDialog != null) { progressDialog.Dispose(); }
                }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow for a driver id through RemoveDriverDataAsync. That method returns 0 both
        /// after a failed call and after an exception, so only a server count of -1 stops before
        /// the reload. Both the driver and vehicle lists are reloaded. When both are empty, the
        /// driver message is set last and is the one shown.
        /// </summary>
        private async void ExecuteDeleteDriverClickedCommand(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (item == null)
                {
                    IsBusy = false;
                    return;
                }

                var drvId = item;
                StringBuilder builder = new StringBuilder();

                builder.AppendLine(AppResources.DeleteDrvConfirmationMsg);

                bool confirmed = await NavigationService.DisplayConfirmAlert(builder.ToString());

                if (!confirmed)
                {
                    IsBusy = false;
                    return;
                }

                if (await RemoveDriverDataAsync(drvId) == -1)
                {
                    IsBusy = false;
                    return;
                }

                ListSelDriver = await LoadDriverListAsync();
                ListSelVehicle = await LoadVehicleListAsync();

                if (ListSelVehicle == null || !ListSelVehicle.Any())
                {
                    base.PageError = AppResources.CarListErrorMsg;
                    IsPageError = true;
                }

                if (ListSelDriver == null || !ListSelDriver.Any())
                {
                    base.PageError = AppResources.DriverListErrorMsg;
                    IsPageError = true;
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the driver view for an existing id and reloads the driver list. When the product
        /// code is not 2 and the id is still in the list, the driver birth date is refreshed from
        /// that list item.
        /// </summary>
        private async void ExecuteViewDriverClickedCommand(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(item))
                {
                    if (AppResources.ShowProgressDialog.ToLower() == "yes")
                    {
                        IsBusy = true;
                        progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                    }

                    await NavigationService.GoToAddDriverView(policy, schemaName, compCode, compBrnchCode, userName, item);
                    ListSelDriver = await LoadDriverListAsync();

                    if(ListSelDriver == null || !ListSelDriver.Any())
                    {
                        base.PageError = AppResources.DriverListErrorMsg;
                        IsPageError = true;
                    }

                    if (ListSelDriver != null && ListSelDriver.Any())
                    {
                        var item1 = ListSelDriver.FirstOrDefault(x => x.Code == item);

                        // App.PolProdCode.Value throws when PolProdCode is null. BirthDate.Value
                        // throws for an item without a birth date. The catch logs both.
                        if (item1 != null && App.PolProdCode.Value != 2)
                        {
                            DpkrPolAssrDob = item1.BirthDate;
                            policy.PolAssrDob = item1.BirthDate.Value;
                        }
                            
                    }

                    IsBusy = false;

                    if (progressDialog != null) { progressDialog.Dispose(); }
                }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles the policy type list on its own. Unlike the vehicle and country handlers, it
        /// needs no period and closes no other list.
        /// </summary>
        private void ExecuteViewPolicyTypeTapCommand()
        {
            try
            {
                ShowPolicyTypeList = ShowPolicyTypeList == false;
                PolicyTypeDownArrowRotation = showPolicyTypeList == false ? 0 : -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles a picked policy type. WarningIfNotOtherThanFC may ask the user first, and a
        /// refusal keeps the old type. Otherwise the item becomes selPolicyType through
        /// DdliSelPolicyType and its code and description go into policy. Si, the amount, and the
        /// RSA and RAC defaults are then worked out as in the parameterless overload.
        /// </summary>
        private async void ExecutePolicyTypeSelectedCommand(DropDownListItem item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (item == null)
                {
                    IsBusy = false;
                    return;
                }
                // Returns false when the user declines or when the check throws, so an exception
                // there also keeps the old type.
                var result = await WarningIfNotOtherThanFC(item.Code);

                if (!result)
                {
                    IsBusy = false;
                    return;
                }

                DdliSelPolicyType = item;
                policy.PolTypCrcd = string.IsNullOrEmpty(item.Code) == false ? item.Code : null;
                policy.PolTypCrcdPtype = string.IsNullOrEmpty(item.Code) == false ? item.Code : null;
                policy.PolTypCrcdPdscp = string.IsNullOrEmpty(item.Description) == false ? item.Description : null;
                policy.PolPolType = string.IsNullOrEmpty(item.Code) == false && item.Code != "IN" ? "1" : "2";

                // The name lookup is started and its result discarded, so it runs on after this
                // handler with its own dialog. It reads selPolicyType, which the DdliSelPolicyType
                // assignment above has just set to the picked item.
                _ = GetCodeHelpNameAsync("POLTYPECRD", selPolicyType.Code);

                if (!string.IsNullOrWhiteSpace(policy.PolTypCrcdPtype) && policy.PolTypCrcdPtype != "IN")
                {
                    string value = await GetPolScopeRateAsync();

                    if (!String.IsNullOrWhiteSpace(value) && value.Contains("_"))
                    {
                        string[] parts = value.Split('_');

                        if (!string.IsNullOrWhiteSpace(parts[0]))
                        {
                            Si = Convert.ToDouble(policy.PolVehValue) * Convert.ToDouble(parts[0]);
                        }
                    }
                }
                else
                {
                    this.Si = policy.PolVehValue != null ? Convert.ToDouble(policy.PolVehValue) : (double?)null;
                }
                

                await LoadPolicyAmountAsync();

                if (isPolicyTypeEnabled)
                {
                    if (selPolicyType != null && !string.IsNullOrWhiteSpace(selPolicyType.Code.Trim().ToLower()) && (selPolicyType.Code.Trim().ToLower() == "fc" || selPolicyType.Code.Trim().ToLower() == "1"))
                    {
                        if(IsEnableRsa)
                        {
                            ChkRsaYn = true;
                            ChkRacYn = false;
                        }
                    }
                    else
                    {
                        ChkRsaYn = false;
                        ChkRacYn = false;
                    }
                }

                PolicyTypeDownArrowRotation = -90;
                ShowPolicyTypeList = false;
                PolicyType = selPolicyType.Description;

                PolicyTypeLbl = selPolicyType.Code;

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Toggles the duration list on its own, with the arrow at 0 when hidden and -90 when
        /// shown.
        /// </summary>
        private void ExecuteViewDurationTapCommand()
        {
            try
            {
                ShowDurationList = ShowDurationList == false;
                DurationDownArrowRotation = showDurationList == false ? 0 : -90;
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles a picked period. WarningIfNotOtherThanMonthly may ask the user first, and a
        /// refusal keeps the old period. The rest matches ExecutePeriodSelectedCommand but uses the
        /// picked item. selPeriodType is left unchanged here, and it is the value
        /// ExecuteContinueClickedCommand and the view-tap gates read.
        /// </summary>
        private async void ExecuteDurationSelectedCommand(DropDownListItem item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (item == null)
                {
                    IsBusy = false;
                    return;
                }

                var result = await WarningIfNotOtherThanMonthly(item.Code);
                if (!result)
                {
                    IsBusy = false;
                    return;
                }

                
                policy.PolPeriod = item.Code;
                policy.PolPeriodPtype = item.Code;
                policy.PolPeriodPdscp = item.Description;

                DurationDownArrowRotation = -90;
                ShowDurationList = false;
                Duration = item.Description;
                DurationLbl = item.Code;

                // "1Y" sets the start to now and the end twelve months later. "1M" leaves the
                // dates alone, and other codes clear the end date.
                if (policy.PolPeriod != null && policy.PolPeriod.ToString() == "1Y")
                {
                    DpkrPolFmDt = DateTime.Now;
                    DpkrPolToDt = DpkrPolFmDt.Value.AddMonths(12);
                    isApplCntryEnabled = true;
                }
                else if (policy.PolPeriod != null && policy.PolPeriod.ToString() != "1M")
                {
                    DpkrPolToDt = null;
                    isApplCntryEnabled = false;
                }
                else
                {
                    isApplCntryEnabled = false;
                }

                if (isApplCntryEnabled)
                {
                    selectedApplicableCountriesList.Clear();
                    applicableCountryList.Clear();

                    // A blank compCode skips the refill. As in the period handler, each refill
                    // flips Name and DescriptionAr on the shared country items, and an empty
                    // CoverCountryList throws at the [0] index.
                    if (string.IsNullOrWhiteSpace(compCode) == false)
                    {
                        foreach (DropDownListItem ddlCntry in CommonVariables.CoverCountryList)
                        {
                            var tempValue = ddlCntry.Name;
                            ddlCntry.Name = ddlCntry.DescriptionAr;
                            ddlCntry.DescriptionAr = tempValue;
                            applicableCountryList.Add(ddlCntry);
                        }

                        string[] Countries = { CommonVariables.CoverCountryList[0].DescriptionAr };
                        DropDownListItem dfltItem = CommonVariables.CoverCountryList.Where(x => Countries.Contains(x.DescriptionAr)).FirstOrDefault();
                        selectedApplicableCountriesList.Add(dfltItem);

                        CompDesc = string.Join(AppResources.CoveredStatesSeperator, applicableCountryList.Select(x => x.Name));
                    }

                    
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        private async void ExecuteBackButtonClickedCommand()
        {
            // Returns to the home page without saving anything.
            await NavigationService.GoToHomePage();
        }

        /// <summary>
        /// Checks the same required images as ExecuteContinueClickedCommand. It then builds one
        /// MobtPolImage per non-blank slot, typed DRVFRONTID, DRVBACKID and CARIMAGEONE to
        /// CARIMAGEFIVE, and sends the list through UploadDocuments.
        /// </summary>
        private async void ExecuteUploadClickedCommand()
        {
            #region Ownership ID Front Image Validation

            if (string.IsNullOrWhiteSpace(OwnershipIDFrontImage))
            {
                base.PageError = AppResources.FrontIDImageErrMsg;
                IsPageError = true;
                IsBusy = false;
                return;
            }

            #endregion

            #region Ownership ID Back Image Validation

            if (string.IsNullOrWhiteSpace(OwnershipIDBackImage))
            {
                base.PageError = AppResources.BackIDImageErrMsg;
                IsPageError = true;
                IsBusy = false;
                return;
            }
            #endregion

            #region Vehicle Image Validation
            if (string.IsNullOrWhiteSpace(VehicleImageOneImage))
            {
                base.PageError = AppResources.VehImageOneErrMsg;
                IsPageError = true;
                IsBusy = false;
                return;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(VehicleImageTwoImage))
                {
                    base.PageError = AppResources.VehImageTwoErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(VehicleImageThreeImage))
                    {
                        base.PageError = AppResources.VehImageThreeErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return;
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(VehicleImageFourImage))
                        {
                            base.PageError = AppResources.VehImageFourErrMsg;
                            IsPageError = true;
                            IsBusy = false;
                            return;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(VehicleImageFiveImage))
                            {
                                base.PageError = AppResources.VehImageFiveErrMsg;
                                IsPageError = true;
                                IsBusy = false;
                                return;
                            }
                        }
                    }
                }
            }
            #endregion

            // Assigned to the field, so UploadDocumentList raises no change for the new list.
            uploadDocumentList = new ObservableCollection<MobtPolImage>();

            if (!string.IsNullOrWhiteSpace(policy.PolUid.ToString()))
            {
                #region Document 1
                if (string.IsNullOrWhiteSpace(ownershipIDFrontImage) == false)
                {
                    // Each entry carries the policy's PolUid, the slot's image and file name, and
                    // a UrlImage from GetUrlImageAsync. The slots are awaited one at a time in a
                    // fixed order.
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "DRVFRONTID",
                        Image = ownershipIDFrontImage,
                        FileName = ownershipIDFrontFileName,
                        UrlImage = await GetUrlImageAsync(OwnershipIDFrontImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 2
                if (string.IsNullOrWhiteSpace(OwnershipIDBackImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "DRVBACKID",
                        Image = ownershipIDBackImage,
                        FileName = ownershipIDBackFileName,
                        UrlImage = await GetUrlImageAsync(OwnershipIDBackImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 3
                if (string.IsNullOrWhiteSpace(vehicleImageOneImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "CARIMAGEONE",
                        Image = vehicleImageOneImage,
                        FileName = VehicleImageOneFileName,
                        UrlImage = await GetUrlImageAsync(VehicleImageOneImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 4
                if (string.IsNullOrWhiteSpace(vehicleImageTwoImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "CARIMAGETWO",
                        Image = vehicleImageTwoImage,
                        FileName = VehicleImageTwoFileName,
                        UrlImage = await GetUrlImageAsync(VehicleImageTwoImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 5
                if (string.IsNullOrWhiteSpace(vehicleImageThreeImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "CARIMAGETHREE",
                        Image = vehicleImageThreeImage,
                        FileName = VehicleImageThreeFileName,
                        UrlImage = await GetUrlImageAsync(VehicleImageThreeImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 6
                if (string.IsNullOrWhiteSpace(vehicleImageFourImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "CARIMAGEFOUR",
                        Image = vehicleImageFourImage,
                        FileName = VehicleImageFourFileName,
                        UrlImage = await GetUrlImageAsync(VehicleImageFourImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion

                #region Document 7
                if (string.IsNullOrWhiteSpace(vehicleImageFiveImage) == false)
                {
                    MobtPolImage mobtPolImage = new MobtPolImage()
                    {
                        PolUid = policy.PolUid,
                        ImageType = "CARIMAGEFIVE",
                        Image = vehicleImageFiveImage,
                        FileName = VehicleImageFiveFileName,
                        UrlImage = await GetUrlImageAsync(VehicleImageFiveImage)

                    };

                    uploadDocumentList.Add(mobtPolImage);
                }
                #endregion
            }

            IProgressDialog progressDialog = null;
            var saveResult = default(bool);
            try
            {
                // Here IsBusy is cleared and a dialog opened. UploadDocuments then sets IsBusy and
                // opens a second dialog of its own.
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }
                if (uploadDocumentList != null && uploadDocumentList.Any())
                {
                    saveResult = await UploadDocuments(uploadDocumentList.ToList());
                }

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        private void ExecuteDocumentTappedCommand(string item)
        {
            try
            {
                // Shows the tapped document's string in an alert. The call is not awaited, so the
                // handler returns at once.
                NavigationService.DisplayAlert(item);
            }
            catch (Exception ex)
            {
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Upload document
        /// </summary>
        /// <param name="pMobtPolImageList">MobtPolImageList parameter takes document to be uploaded as a list</param>
        public async Task<bool> UploadDocuments(System.Collections.Generic.List<MobtPolImage> pMobtPolImageList)
        {
            // Posts the image list to SaveMobtPolImage and returns true when the reply is present
            // with IsError false. A failed reply sets RequestFailureMsg and returns false. An
            // exception is logged and returns false with no message.
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                ApiResponse<long> objResponse = await ServiceCallAsync.PostWithJsonAsync<ApiResponse<long>>("SaveMobtPolImage", pMobtPolImageList);
                if (objResponse != null && objResponse.IsError == false)
                {
                    IsBusy = false;
                    if (progressDialog != null) { progressDialog.Dispose(); }
                    return true;
                }

                base.PageError = AppResources.RequestFailureMsg;
                IsPageError = true;
                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
                return false;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Looks up a name for a parameter code and type with its own HttpClient instead of
        /// ServiceCallAsync. It sends the base class's authorization key, token, storage value and
        /// the resource encryption key as headers. It returns the decoded JSON string, or null
        /// after a failed status, an empty body or an exception.
        /// </summary>
        private async Task<string> GetCodeHelpNameAsync(string pParaCode, string pParaType)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                using (var client = new System.Net.Http.HttpClient(new HttpClientHandler())
                                                         {
                                                             MaxResponseContentBufferSize = Int32.MaxValue
                                                         })
                {
                    client.BaseAddress = new Uri(webApiUrl);
                    client.DefaultRequestHeaders.Add("Authorization", authkey);
                    client.DefaultRequestHeaders.Add("WebServiceToken", token);
                    client.DefaultRequestHeaders.Add("Ioc-code", ioStorage);
                    client.DefaultRequestHeaders.Add("Enctyption-Key", AppResources.EncryptionKey);
                    client.DefaultRequestHeaders.Add(HttpRequestHeader.Accept.ToString(), "application/json");

                    // Both values are escaped and null becomes empty, so a type of "A B" is sent
                    // as "A%20B".
                    var response = await client.GetAsync("GetCodeName?paracode=" + Uri.EscapeDataString(pParaCode ?? "") + "&partype=" + Uri.EscapeDataString(pParaType ?? ""));

                    if (response.IsSuccessStatusCode)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        if (string.IsNullOrWhiteSpace(content) == false)
                        {
                            if (progressDialog != null) { progressDialog.Dispose(); }
                            // The body is a JSON string literal, so a body of "\"Name\"" decodes
                            // to Name.
                            return JsonConvert.DeserializeObject<string>(content);
                        }
                    }

                    IsBusy = false;
                    if (progressDialog != null) { progressDialog.Dispose(); }
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Builds policy.MobtBarcode.Barcode by joining, in this order: a company part chosen by
        /// PolCompCode, a branch part, the barcode's BarType, a user id, a product part, the
        /// four-digit year, the day of year passed through FormatField with width 3, the time as
        /// HHmmssfff, and a trailing "0". A time of 14:03:07.250 adds "140307250".
        /// </summary>
        private void CreateBarcode()
        {
            try
            {
                string compCode;
                if (policy.PolCompCode == 2)
                {
                    compCode = "00002";
                }
                else
                {
                    compCode = "00010";
                }
                string branch = "00001";
                // policy.MobtBarcode must be set. A null barcode throws here and the catch logs
                // it.
                string policyType = policy.MobtBarcode.BarType;
                string product = "00001";
                string year = DateTime.Now.Year.ToString();
                string userid = "10013579";
                string day = this.FormatField(Convert.ToString(DateTime.Now.DayOfYear), 3, 'L');
                string time = DateTime.Now.ToString("HHmmssfff");
                string barcodeSuffix = "0";
                string deviceSuffix = "device";

                policy.MobtBarcode.Barcode = compCode + branch + policyType + userid + product + year + day + time + barcodeSuffix;
                // The device serial is "SR" plus userName plus "device".
                policy.MobtBarcode.DeviceSrlno = "SR" + userName + deviceSuffix;
                policy.MobtBarcode.BarYear = year;
                policy.MobtBarcode.UsrId = userid;
            }
            catch (Exception ex)
            {
                _=CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Fetches one vehicle's detail, sending the code as the id query value. After an
        /// exception, it logs and returns null.
        /// </summary>
        private async Task<VehicleResponse> GetVehicalDetailAsync(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                VehicleResponse vehicleResponse = await ServiceCallAsync.GetAsync<VehicleResponse>("GetVehicalDetail", new List<string>() { "id" }, new List<string>() { item });

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
                return vehicleResponse != null ? vehicleResponse : null;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches one driver's detail, sending the id as the id query value. After an exception,
        /// it logs and returns null.
        /// </summary>
        private async Task<DriverResponse> GetDriverDetailAsync(string item)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                DriverResponse vehicleResponse = await ServiceCallAsync.GetAsync<DriverResponse>("GetDriverDetail", new List<string>() { "id" }, new List<string>() { item });

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
                return vehicleResponse != null ? vehicleResponse : null;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches the stored policy and hands it to LoadWebPolicyDetailAsync, which makes it the
        /// working policy and loads its covers. Value, dates and stored premium are then set: from
        /// the stored policy when CommonVariables.SelVeh and Drivers are both set and PolStep is
        /// "B", and through LoadPolicyAmountAsync otherwise. Returns true for any good reply, even
        /// one without a policy.
        /// </summary>
        public async Task<bool> GetPolicyDetailsAsync(long pPolUid)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // The guard reads this.PolUid but the request sends pPolUid. LoadPageDetailsAsync
                // passes the same value for both.
                if (this.PolUid > 0)
                {
                    ApiResponse<MobtPolicy> policyResponse = await ServiceCallAsync.GetAsync<ApiResponse<MobtPolicy>>("GetMobtPolicy", new List<string>() { "id" }, new List<string>() { pPolUid.ToString() });
                    if (policyResponse != null && policyResponse.IsError == false)
                    {
                        if (policyResponse.Result != null)
                        {
                            // The boolean result is not tested, so a failed cover load still goes
                            // on to the value and date steps below.
                            await LoadWebPolicyDetailAsync(policyResponse.Result);

                            if (CommonVariables.SelVeh != null && CommonVariables.Drivers != null)
                            {
                                // policyTypeRate stays null here, so SI falls back to PolVehValue
                                // and DecRateForValueUptoEdit to PolPaidAmt, or to null when
                                // PolPaidAmt is missing.
                                PolicyTypeRate policyTypeRate = null;

                                // PolStep.ToUpper throws when PolStep is null. The catch logs it
                                // and the method returns false.
                                if (policyResponse.Result.PolStep.ToUpper() == "B")
                                {
                                    policy.PolTypCrcdPtype = policyResponse.Result.PolTypCrcdPtype;
                                    policy.PolTypCrcdSi = policyTypeRate != null && policyTypeRate.TotalSi != 0 ? policyTypeRate.TotalSi : policyResponse.Result.PolVehValue;

                                    policy.PolVehValue = policyResponse.Result.PolVehValue;

                                    DpkrPolFmDt = policyResponse.Result.PolPolFmDt;
                                    DpkrPolToDt = policyResponse.Result.PolPolToDt;

                                    PolFmMinDt = policyResponse.Result.PolPolFmDt;

                                    AppResources.DecRateForValueUptoEdit = policyTypeRate != null && policyTypeRate.NetPremium != 0 ? policyTypeRate.NetPremium : (policyResponse.Result.PolPaidAmt != null ? policyResponse.Result.PolPaidAmt.Value : (double?)null);
                                }
                                else
                                {
                                    await LoadPolicyAmountAsync();
                                    AppResources.DecRateForValueUptoEdit = NetPremium;
                                }
                            }
                            else
                            {
                                await LoadPolicyAmountAsync();
                            }
                            policy.PolVehValue = Convert.ToDouble(policyResponse.Result.PolVehValue);
                            

                            DpkrPolOwnerDob = policyResponse.Result.PolOwnerDob;
                            DpkrPolAssrDob = policyResponse.Result.PolAssrDob;

                            // Null when the country list is empty or not yet created.
                            selApplCntry = ApplicableCountryList?.FirstOrDefault();
                        }

                        IsBusy = false;
                        if (progressDialog != null) { progressDialog.Dispose(); }
                        return true;
                    }
                }

                IsBusy = false;
                return false;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Asks GetPolScopeRateDisc for the rate of policy.PolTypCrcdPtype at today's date,
        /// formatted dd-MMM-yyyy with the current culture's month abbreviation. The reply's status
        /// is not tested: any body is decoded as a JSON string, and a body that is not one throws,
        /// is logged, and gives null. Callers split the result on '_' and use the first part as a
        /// factor.
        /// </summary>
        private async Task<string> GetPolScopeRateAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                var date = DateTime.Now;

                string result = null;
                HttpResponseMessage response = await ServiceCallAsync.GetResponseAsync("GetPolScopeRateDisc", new List<string>() { "compcode", "compbrnchcode", "typecrcdptype", "crtdt" }, new List<string>() { compCode, compBrnchCode, policy.PolTypCrcdPtype, date.ToString("dd-MMM-yyyy") });
                if (response != null)
                {
                    result = await response.Content.ReadAsStringAsync();
                    if (!string.IsNullOrWhiteSpace(result))
                    {
                        result = JsonConvert.DeserializeObject<string>(result);
                    }
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return result;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _ = CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Builds the policy to save from a clone of policy plus the page's picks, dates and birth
        /// dates, the user's registered birth date, barcode fields, agent details, parameter flags,
        /// and holder and token data, then posts it to SetMobtPolicy. A good reply's Result becomes
        /// PolUid and the method returns true; otherwise it returns false.
        /// CommonVariables.MobtPolicy is set to the built object before the post.
        /// </summary>
        private async Task<bool> SavePolicyDetailsAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                var objResponse = new ApiResponse<string>();

                if (policy != null)
                {
                    #region Policy
                    MobtPolicy pol = policy.Clone();
                    // The driver, vehicle and period codes come from the current picks, and are
                    // null when nothing is picked.
                    pol.PolDrvId = DdliSelectedDriver != null && DdliSelectedDriver.Code != null ? DdliSelectedDriver.Code : null;
                    pol.PolOwnVehCd = DdliSelectedVehicle != null && DdliSelectedVehicle.Code != null ? DdliSelectedVehicle.Code : null;
                    pol.PolPeriod = DdliSelPeriodType != null && DdliSelPeriodType.Code != null ? DdliSelPeriodType.Code : null;
                    // PolCommitYn is false while the country choice is enabled and true otherwise.
                    pol.PolCommitYn = IsApplCntryEnabled ? false : true;
                    // A policy with no countries is saved with "SA".
                    pol.PolCovCntry = policy.PolCovCntry != null ? policy.PolCovCntry : "SA";
                    pol.PolPolFmDt = DpkrPolFmDt;
                    pol.PolPolToDt = DpkrPolToDt;
                    pol.PolTypCrcdSi = policy.PolVehValue;
                    // Value throws when a birth date is missing. ExecuteContinueClickedCommand
                    // checks both before calling this method.
                    pol.PolOwnerDob = DpkrPolOwnerDob.Value;
                    pol.PolAssrDob = DpkrPolAssrDob.Value;
                    pol.PolVehValue = Convert.ToDouble(policy.PolVehValue);
                    pol.PolPaidAmt = NetPremium;
                    pol.PolTypCrcd = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Code) == false ? selPolicyType.Code : null;
                    pol.PolTypCrcdPtype = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Code) == false ? selPolicyType.Code : null; // If User select FC or TPL then it will have a value else null
                    pol.PolTypCrcdPdscp = selPolicyType != null && string.IsNullOrEmpty(selPolicyType.Description) == false ? selPolicyType.Description : null;

                    //Getting User info from DB by Username, The saved users Registration information will be saved in this info variable
                    string result = null;
                    // The user lookup passes userName as the schemaName value. When its body
                    // decodes, the user's BirthDate replaces the assured birth date just copied
                    // from the picker. A decoded result without MobcUserInfo throws, and the save
                    // returns false.
                    HttpResponseMessage response = await ServiceCallAsync.GetResponseAsync("GetMobcUserInfoWithImages", new List<string>() { "schemaName" }, new List<string>() { userName });
                    if (response != null)
                    {
                        result = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            var birthdate = JsonConvert.DeserializeObject<MobcUserInfoResult>(result);

                            if (birthdate != null)
                            {
                                pol.PolAssrDob = birthdate.MobcUserInfo.BirthDate;
                            }
                        }
                    }


                    #region Barcode parameters
                    if (policy.MobtBarcode != null)
                    {
                        pol.MobtBarcode = policy.MobtBarcode;
                    }

                    // The plate type takes policy's description when a vehicle is selected and it
                    // is not a RAC holder, unless the clone's description is a single space;
                    // otherwise it is a single space.
                    if (CommonVariables.SelVeh != null && CommonVariables.SelVeh.MobaRacholdr == false && pol.PolVehPlateTypeDscp != " ")
                    {
                        pol.PolVehPlateType = policy.PolVehPlateTypeDscp;
                    }
                    else
                    {
                        pol.PolVehPlateType = " ";
                    }
                    // pol.MobtBarcode must exist by now, from the clone or from policy. A null
                    // barcode throws here and the save returns false.
                    pol.MobtBarcode.CrtTime = DateTime.Now.ToString("HHmmss");
                    CommonVariables.MobtPolicy = pol; // Saving all these info which is the Policy

                    #endregion Barcode parameters

                    if (CommonVariables.MobPolicyInfo != null)
                    {
                        pol.AgtUwExp = CommonVariables.MobPolicyInfo.AgtUwExp;
                    }
                    else
                    {
                        pol.AgtUwExp = 0;
                    }

                    // Start Checking Policy Parameters Response/Output i.e: EMVSRCEYN, ILLUREQYN, RWAREQYN, RACTMAYN, RSAPRDYN
                    if (DefaultParamList != null)
                    {
                        // Each flag is true only when its parameter is present with a value of
                        // "true" after trimming, in any case: " TRUE " gives true, and "yes" or a
                        // missing entry gives false.
                        if (DefaultParamList.Any(x => x.PParaCode == "EMVSRCEYN") && DefaultParamList.FirstOrDefault(x => x.PParaCode == "EMVSRCEYN").PParaVal != null)
                        {
                            pol.PolEmvSrceYn = DefaultParamList.FirstOrDefault(x => x.PParaCode == "EMVSRCEYN").PParaVal.Trim().ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            pol.PolEmvSrceYn = false;
                        }

                        if (DefaultParamList.Any(x => x.PParaCode == "ILLUREQYN") && DefaultParamList.FirstOrDefault(x => x.PParaCode == "ILLUREQYN").PParaVal != null)
                        {
                            pol.PolIlluReqYn = DefaultParamList.FirstOrDefault(x => x.PParaCode == "ILLUREQYN").PParaVal.Trim().ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            pol.PolIlluReqYn = false;
                        }

                        if (DefaultParamList.Any(x => x.PParaCode == "RWAREQYN") && DefaultParamList.FirstOrDefault(x => x.PParaCode == "RWAREQYN").PParaVal != null)
                        {
                            pol.PolRwaReqYn = DefaultParamList.FirstOrDefault(x => x.PParaCode == "RWAREQYN").PParaVal.Trim().ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            pol.PolRwaReqYn = false;
                        }

                        if (DefaultParamList.Any(x => x.PParaCode == "RACTMAYN") && DefaultParamList.FirstOrDefault(x => x.PParaCode == "RACTMAYN").PParaVal != null)
                        {
                            pol.PolRactmaYn = DefaultParamList.FirstOrDefault(x => x.PParaCode == "RACTMAYN").PParaVal.Trim().ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            pol.PolRactmaYn = false;
                        }

                        if (DefaultParamList.Any(x => x.PParaCode == "RSAPRDYN") && DefaultParamList.FirstOrDefault(x => x.PParaCode == "RSAPRDYN").PParaVal != null)
                        {
                            pol.PolRsaPrdYn = DefaultParamList.FirstOrDefault(x => x.PParaCode == "RSAPRDYN").PParaVal.Trim().ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            pol.PolRsaPrdYn = false;
                        }
                    }
                    #region Dates

                    // The barcode dates follow the page's period. UsrId and BarType come from
                    // policy's barcode, with BarType "MOT" when policy has no barcode.
                    pol.MobtBarcode.BarStartDt = DpkrPolFmDt;
                    pol.MobtBarcode.BarEndDt = DpkrPolToDt;
                    pol.MobtBarcode.BarAgent = "Mob";
                    pol.MobtBarcode.UsrId = policy.MobtBarcode != null ? policy.MobtBarcode.UsrId : null;
                    pol.MobtBarcode.BarType = policy.MobtBarcode != null ? policy.MobtBarcode.BarType : "MOT";

                    // Getting Agent details
                    if (CommonVariables.SelAgent != null)
                    {
                        // Agent fields are copied one to one from the selected agent. With no
                        // agent selected, they keep the clone's values.
                        pol.PolAgtCode = CommonVariables.SelAgent.AgtCode;
                        pol.PolAgtCodeCommYn = CommonVariables.SelAgent.AgtCodeCommYn;
                        pol.PolAgtCodeFpcDate = CommonVariables.SelAgent.AgtCodeFpcDate;
                        pol.PolAgtCodePseCode = CommonVariables.SelAgent.AgtCodePseCode;
                        pol.PolAgtCodeRptCode = CommonVariables.SelAgent.AgtCodeRptCode;
                        pol.PolAgtCodeStTyp = CommonVariables.SelAgent.AgtCodeStTyp;
                        pol.PolAgtCodeTyp = CommonVariables.SelAgent.AgtCodeTyp;
                        pol.PolAgtCommRt = CommonVariables.SelAgent.AgtCommRt;
                        pol.PolAgtCommUpfrAmt = CommonVariables.SelAgent.AgtCommUpfrAmt;
                        pol.PolAgtCrtdt = CommonVariables.SelAgent.AgtCrtdt;
                        pol.PolAgtCrtusr = CommonVariables.SelAgent.AgtCrtusr;
                        pol.PolAgtDocAcRefLn = CommonVariables.SelAgent.AgtDocAcRefLn;
                        pol.PolAgtDocCode = CommonVariables.SelAgent.AgtDocCode;
                        pol.PolAgtDocLstno = CommonVariables.SelAgent.AgtDocLstno;
                        pol.PolAgtEndPrcsYn = CommonVariables.SelAgent.AgtEndPrcsYn;
                        pol.PolAgtFldOffCd = CommonVariables.SelAgent.AgtFldOffCd;
                        pol.PolAgtFreelRate = CommonVariables.SelAgent.AgtFreelRate;
                        pol.PolAgtFwRt = CommonVariables.SelAgent.AgtFwRt;
                        pol.PolAgtHeadOffCd = CommonVariables.SelAgent.AgtHeadOffCd;
                        pol.PolAgtOdRt = CommonVariables.SelAgent.AgtOdRt;
                        pol.PolAgtPdc = CommonVariables.SelAgent.AgtPdc;
                        pol.PolAgtPdrRt = CommonVariables.SelAgent.AgtPdrRt;
                        pol.PolAgtRenwlYn = CommonVariables.SelAgent.AgtRenwlYn;
                        pol.PolAgtRptCode = CommonVariables.SelAgent.AgtRptCode;
                        pol.PolAgtStCommRt = CommonVariables.SelAgent.AgtStCommRt;
                        pol.PolAgtStTyp = CommonVariables.SelAgent.AgtStTyp;
                        pol.PolAgtStUpfrAmt = CommonVariables.SelAgent.AgtStUpfrAmt;
                        pol.PolAgtStopDate = CommonVariables.SelAgent.AgtStopDate;
                        pol.PolAgtTpRt = CommonVariables.SelAgent.AgtTpRt;
                        pol.PolAgtTyp = CommonVariables.SelAgent.AgtTyp;
                        pol.PolAgtUpfrComm = CommonVariables.SelAgent.AgtUpfrComm;
                        pol.PolAgtVatYn = CommonVariables.SelAgent.AgtVatYn;
                        pol.PolAgtWaRt = CommonVariables.SelAgent.AgtWaRt;
                    }

                    // PolClmsYrs is set to 1 on every save.
                    pol.PolClmsYrs = 1;

                    // Getting Core Holder Info from web services
                    if (CommonVariables.CoreHolderInfo != null && CommonVariables.CoreHolderInfo.PolicyHolder != null)
                    {
                        // Holder fields come from the core holder info when it is present.
                        // pol.PolCoreHolder must exist for these writes.
                        pol.PolCoreHolder.ClientShortName = CommonVariables.CoreHolderInfo.PolicyHolder.ClientShortName != null ? CommonVariables.CoreHolderInfo.PolicyHolder.ClientShortName : null;
                        pol.PolCoreHolder.ClientName = CommonVariables.CoreHolderInfo.PolicyHolder.ClientName != null ? CommonVariables.CoreHolderInfo.PolicyHolder.ClientName : null;
                        pol.PolCoreHolder.Driverlicence = CommonVariables.CoreHolderInfo.PolicyHolder.Driverlicence != null ? CommonVariables.CoreHolderInfo.PolicyHolder.Driverlicence : null;

                        pol.PolCoreHolder.OwenerIdReg = CommonVariables.CoreHolderInfo.PolicyHolder.OwenerIdReg != null ? CommonVariables.CoreHolderInfo.PolicyHolder.OwenerIdReg : null;
                        pol.PolCoreHolder.MobileNo = CommonVariables.CoreHolderInfo.PolicyHolder.MobileNo != null ? CommonVariables.CoreHolderInfo.PolicyHolder.MobileNo : null;
                        pol.PolCoreHolder.Email = CommonVariables.CoreHolderInfo.PolicyHolder.Email != null ? CommonVariables.CoreHolderInfo.PolicyHolder.Email : null;
                        pol.PolCoreHolder.BirthDate = CommonVariables.CoreHolderInfo.PolicyHolder.BirthDate;
                        pol.PolCoreHolder.BirthDateHijri = CommonVariables.CoreHolderInfo.PolicyHolder.BirthDateHijri != null ? CommonVariables.CoreHolderInfo.PolicyHolder.BirthDateHijri : null;
                        pol.PolCoreHolder.CityCode = CommonVariables.CoreHolderInfo.PolicyHolder.CityCode != null ? CommonVariables.CoreHolderInfo.PolicyHolder.CityCode : null;
                        pol.PolCoreHolder.CustomerType = CommonVariables.CoreHolderInfo.PolicyHolder.CustomerType != null ? CommonVariables.CoreHolderInfo.PolicyHolder.CustomerType : null;
                        pol.PolCoreHolder.EnglishFullName = CommonVariables.CoreHolderInfo.PolicyHolder.EnglishFullName != null ? CommonVariables.CoreHolderInfo.PolicyHolder.EnglishFullName : null;
                        pol.PolCoreHolder.AddressLine1 = CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine1 != null ? CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine1 : null;
                        pol.PolCoreHolder.AddressLine2 = CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine2 != null ? CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine2 : null;
                        pol.PolCoreHolder.AddressLine3 = CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine3 != null ? CommonVariables.CoreHolderInfo.PolicyHolder.AddressLine3 : null;
                    }

                    // Getting Promocode Info from webservices
                    if (CommonVariables.SaudiAgency != null)
                    {
                        pol.PolSaudiPostPromoCode = CommonVariables.SaudiAgency.RefNo != null ? CommonVariables.SaudiAgency.RefNo : null;
                    }

                    // Getting Service Token Info from webservices
                    if (CommonVariables.WebserviceToken != null)
                    {
                        // A null token falls back to the token on policy's MobtServiceToken.
                        pol.MobtServiceToken.Token = CommonVariables.WebserviceToken.Token != null ? CommonVariables.WebserviceToken.Token : Policy.MobtServiceToken.Token;
                    }

                    // Getting User Info from DB
                    if (CommonVariables.MobtUsers != null)
                    {
                        // Both the user id and the updating user id take the stored user's UserId.
                        pol.UserId = CommonVariables.MobtUsers.UserId != null ? CommonVariables.MobtUsers.UserId : null;
                        pol.UpdUserId = CommonVariables.MobtUsers.UserId != null ? CommonVariables.MobtUsers.UserId : null;
                    }

                    #endregion

                    // Getting latitude and longitude from Database
                    pol.PolGpsLocLatt = policy.PolGpsLocLatt != null ? policy.PolGpsLocLatt : null;
                    // The GPS values are carried over from policy as they are, null included.
                    pol.PolGpsLocLong = policy.PolGpsLocLong != null ? policy.PolGpsLocLong : null;
                    pol.PolGpsLocDesc = policy.PolGpsLocDesc != null ? policy.PolGpsLocDesc : null;
                    #endregion Policy
                    objResponse = await ServiceCallAsync.PostWithJsonAsync<ApiResponse<string>>("SetMobtPolicy", pol);

                    if (objResponse != null && objResponse.IsError == false)
                    {
                        // Result is parsed as a number. A non-numeric Result throws and is logged,
                        // and the method returns false even though the server replied without
                        // error.
                        PolUid = Convert.ToInt64(objResponse.Result);
                        IsBusy = false;
                        return true;
                    }
                    base.PageError = AppResources.RequestFailureMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return false;
                }
                IsBusy = false;
                return false;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        #region Page Details Loading Functions
        
        /// <summary>
        /// Prepares the page. It loads shared lists, sets placeholder labels, and fetches the
        /// policy; when that succeeds, it fills the pickers, image slots, country lists and RSA/RAC
        /// state from it. A failed fetch clears the period dates. Either way the country area
        /// height is set to 45, and true is returned unless an exception occurs.
        /// </summary>
        public async Task<bool> LoadPageDetailsAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                #region Initial Actions
                // LoadListsAsync runs first. CommonVariables lists such as Drivers, Vehicles,
                // CoreVehicles and CoverCountryList are read later in this method.
                await LoadListsAsync();
                if (String.IsNullOrWhiteSpace(this.PolUid.ToString()) == false)
                {
                    // Placeholder text and the same Lbl keys that ExecuteContinueClickedCommand
                    // writes back after a failed check.
                    Driver = AppResources.Driver;
                    Vehicle = AppResources.Vehicle;
                    Duration = AppResources.ComboBoxDefaultText;

                    DriverLbl = "selectdrivers";
                    VehicleLbl = "selectvehicle";
                    PolicyTypeLbl = AppResources.FullComprehensive;
                    DurationLbl = "selperiod";

                    MobtPolicy polInfo = null;
                    if (await GetPolicyDetailsAsync(this.PolUid))
                    {

                        DpkrPolFmDt = null;
                        DpkrPolToDt = null;
                        selPolicyType = new DropDownListItem();



                        // The first type list is fetched and FC is looked up in it through the
                        // item indexer keyed by AppResources.CodeConstant; with no list, a
                        // built-in FC item is used. This pick is replaced below when polInfo is
                        // set.
                        policyTypeList = await LoadPolicyTypeList();

                        if (policyTypeList != null && policyTypeList.Any())
                        {
                            string CODE = AppResources.CodeConstant;

                            selPolicyType = policyTypeList.FirstOrDefault(x => x[CODE] == "FC");

                        }
                        else
                        {
                            selPolicyType = new DropDownListItem
                            {
                                Code = "FC",
                                Description = AppResources.FullComprehensive
                            };
                        }

                        // Both assignments write the isPolicyTypeEnabled field, so it ends false,
                        // with a change raised.
                        isPolicyTypeEnabled = true;
                        IsEnableRsa = false;
                        IsEnableRac = false;
                        IsPolicyTypeEnabled = false;
                        ChkRsaYn = false;
                        ChkRacYn = false;
                        PolicyType = AppResources.FullComprehensive;
                        PolicyTypeLbl = "FC";

                        // An FC or "1" pick enables RSA and RAC, checks RSA, unchecks RAC, and
                        // shows RAC only when the selected agent's AgtRacTmaYn is set.
                        if (selPolicyType != null && !string.IsNullOrWhiteSpace(selPolicyType.Code) && (selPolicyType.Code == "FC" || selPolicyType.Code == "1"))
                        {
                            IsEnableRsa = true;
                            IsEnableRac = true;
                            ChkRsaYn = true;
                            ChkRacYn = false;
                            IsRacVisible = CommonVariables.SelAgent != null ? CommonVariables.SelAgent.AgtRacTmaYn : false;

                            RsaImage = ChkRsaYn ? "checkbox_checked.png" : "checkbox_unchecked.png";

                            RacImage = ChkRacYn ? "checkbox_checked.png" : "checkbox_unchecked.png";
                        }

                        #region Setting Mobt Policy Object To Local Variable

                        // polInfo is policy itself, not a copy, so writes through either name
                        // change the same object.
                        polInfo = policy;


                        if (polInfo != null)
                        {
                            // The type list is fetched again, and the pick becomes the stored
                            // type, or "FC" and FullComprehensive when the policy has none.
                            policyTypeList = await LoadPolicyTypeList();

                            selPolicyType = new DropDownListItem
                            {
                                Code = polInfo.PolTypCrcdPtype != null ? polInfo.PolTypCrcdPtype : "FC",
                                Description = polInfo.PolTypCrcdPdscp != null ? polInfo.PolTypCrcdPdscp : AppResources.FullComprehensive
                            };

                            PolicyType = selPolicyType.Description;

                            Vehicle = AppResources.Vehicle;

                            // The driver comes from CommonVariables.Drivers by PolDrvId, or is an
                            // empty item when it is not found.
                            DdliSelectedDriver = CommonVariables.Drivers != null && CommonVariables.Drivers.Any(x => x.Code == polInfo.PolDrvId) ? CommonVariables.Drivers.FirstOrDefault(x => x.Code == polInfo.PolDrvId) : new DropDownListItem();

                            // The driver code, as a number, is matched against vehicle codes,
                            // first in CommonVariables.Vehicles and then in CoreVehicles. A code
                            // that is not numeric throws, and the load returns false.
                            long driverCode = DdliSelectedDriver != null && DdliSelectedDriver.Code != null ? Convert.ToInt64(DdliSelectedDriver.Code) : 0;

                            if (CommonVariables.Vehicles != null && CommonVariables.Vehicles.Any(x => Convert.ToInt64(x.Code) == driverCode))
                            {
                                DdliSelectedVehicle = CommonVariables.Vehicles.FirstOrDefault(x => Convert.ToInt64(x.Code) == driverCode);
                            }
                            else if (CommonVariables.CoreVehicles != null && CommonVariables.CoreVehicles.Any(x => Convert.ToInt64(x.Code) == driverCode))
                            {
                                DdliSelectedVehicle = CommonVariables.CoreVehicles.FirstOrDefault(x => Convert.ToInt64(x.Code) == driverCode);
                            }
                            else
                            {
                                DdliSelectedVehicle = new DropDownListItem();
                            }

                            // The period defaults to "1Y" with the ComboBoxDefaultText description
                            // when the policy has none.
                            selPeriodType = new DropDownListItem
                            {
                                Code = polInfo.PolPeriod != null ? polInfo.PolPeriod : "1Y",
                                Description = polInfo.PolPeriodPdscp != null ? polInfo.PolPeriodPdscp : AppResources.ComboBoxDefaultText
                            };

                            #region DpkrPolFmDt
                            if (polInfo.PolPolFmDt != null)
                            {
                                DpkrPolFmDt = polInfo.PolPolFmDt.Value;
                            }
                            else
                            {
                                DpkrPolFmDt = null;
                            }
                            #endregion DpkrPolFmDt

                            #region DpkrPolToDt
                            if (polInfo.PolPolToDt != null)
                            {
                                DpkrPolToDt = polInfo.PolPolToDt.Value;
                            }
                            else
                            {
                                DpkrPolToDt = null;
                            }
                            #endregion DpkrPolToDt


                            #region DpkrPolFmTime
                            // polInfo.MobtBarcode must be set. BarStartTime feeds the start time
                            // picker and BarBolackYn the end time picker.
                            if (polInfo.MobtBarcode.BarStartTime != null)
                            {
                                DpkrPolFmTime = polInfo.MobtBarcode.BarStartTime.Value;
                            }
                            else
                            {
                                DpkrPolFmTime = null;
                            }
                            #endregion DpkrPolFmTime

                            #region DpkrPolToTime
                            if (polInfo.MobtBarcode.BarBolackYn != null)
                            {
                                DpkrPolToTime = polInfo.MobtBarcode.BarBolackYn.Value;
                            }
                            else
                            {
                                DpkrPolToTime = null;
                            }
                            #endregion DpkrPolToTime

                            // Each ID slot takes the first image of its type, DRVFRONTID or
                            // DRVBACKID. It uses Image when non-blank and UrlImage otherwise, and
                            // shows the file name and CrtDt as the upload date.
                            if (polInfo.MobtPolImage != null)
                            {
                                if (polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault() != null)
                                {
                                    if (string.IsNullOrWhiteSpace(polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().Image) == false)
                                    {
                                        this.OwnershipIDFrontImage = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().Image;
                                        this.OwnershipIDFrontFileName = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().FileName;
                                        this.ShowOwnershipIDFrontFileName = true;
                                        this.OwnershipIDFrontUploadDate = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().CrtDt.ToString();
                                        this.ShowOwnershipIDFrontUploadDate = true;

                                    }
                                    else if (string.IsNullOrWhiteSpace(polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().UrlImage) == false)
                                    {
                                        this.OwnershipIDFrontImage = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().UrlImage;
                                        this.OwnershipIDFrontFileName = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().FileName;
                                        this.ShowOwnershipIDFrontFileName = true;
                                        this.OwnershipIDFrontUploadDate = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVFRONTID").FirstOrDefault().CrtDt.ToString();
                                        this.ShowOwnershipIDFrontUploadDate = true;
                                    }
                                }
                                if (polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault() != null)
                                {
                                    if (string.IsNullOrWhiteSpace(polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().Image) == false)
                                    {
                                        this.OwnershipIDBackImage = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().Image;
                                        this.OwnershipIDBackFileName = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().FileName;
                                        this.ShowOwnershipIDBackFileName = true;
                                        this.OwnershipIDBackUploadDate = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().CrtDt.ToString();
                                        this.ShowOwnershipIDBackUploadDate = true;

                                    }
                                    else if (string.IsNullOrWhiteSpace(polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().UrlImage) == false)
                                    {
                                        this.OwnershipIDBackImage = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().UrlImage;
                                        this.OwnershipIDBackFileName = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().FileName;
                                        this.ShowOwnershipIDBackFileName = true;
                                        this.OwnershipIDBackUploadDate = polInfo.MobtPolImage.Where(x => x.ImageType == "DRVBACKID").FirstOrDefault().CrtDt.ToString();
                                        this.ShowOwnershipIDBackUploadDate = true;
                                    }
                                }
                            }

                            // The owner birth date comes from the stored owner date, or from the
                            // stored assured date when driver and owner are the same.
                            if (this.isDriverOwnerSame == false)
                            {
                                if (polInfo.PolOwnerDob != null)
                                {
                                    DpkrPolOwnerDob = polInfo.PolOwnerDob.Value;
                                }
                                else
                                {
                                    DpkrPolOwnerDob = null;
                                }
                            }
                            else
                            {
                                if (policy.PolAssrDob != null)
                                {
                                    DpkrPolOwnerDob = policy.PolAssrDob.Value;
                                }
                                else
                                {
                                    DpkrPolOwnerDob = null;
                                }
                            }

                            


                            if (policy.PolAssrDob != null)
                            {
                                DpkrPolAssrDob = policy.PolAssrDob.Value;
                            }
                            else
                            {
                                DpkrPolAssrDob = null;
                            }

                            // The plate serial defaults to empty. The birth dates filled above are
                            // set to null again here, so the page opens with both birth-date
                            // pickers empty and the chassis and engine numbers blank.
                            VehiclePlateSerial = polInfo.PolVehPlateSerial != null ? polInfo.PolVehPlateSerial : "";
                            ShowChassisNumber = true;

                            ShowEngineNumber = false;
                            DpkrPolOwnerDob = null;
                            ShowOwnerDob = true;
                            DpkrPolAssrDob = null;
                            ShowDriverDob = true;
                            ChassisNumber = "";
                            EngineNumber = "";

                            // The country lists are replaced with new empty collections. The
                            // available list is then refilled, flipping Name and DescriptionAr on
                            // the shared items as ExecutePeriodSelectedCommand does.
                            ApplicableCountryList = new ObservableCollection<DropDownListItem>();

                            SelectedApplicableCountriesList = new ObservableCollection<DropDownListItem>();

                            #region Country popup List filling
                            if (string.IsNullOrWhiteSpace(compCode) == false)
                            {
                                foreach (DropDownListItem ddlCntry in CommonVariables.CoverCountryList)
                                {
                                    var tempValue = ddlCntry.Name;
                                    ddlCntry.Name = ddlCntry.DescriptionAr;
                                    ddlCntry.DescriptionAr = tempValue;
                                    applicableCountryList.Add(ddlCntry);
                                }
                            }


                            #endregion Country popup List filling

                            IsApplCntryEnabled = false;

                            // The stored paid amount replaces the value GetPolicyDetailsAsync put
                            // in DecRateForValueUptoEdit.
                            AppResources.DecRateForValueUptoEdit = polInfo.PolPaidAmt;

                            // Starts the close-and-resize handler without waiting. Its height
                            // write lands after this method sets the height to 45 below, so with
                            // countries present the computed height stays.
                            CloseApplCountryListCommand.Execute(null);

                            // Both boxes start checked, so each chain below takes its first branch
                            // and leaves its box checked and disabled unless flag resets it.
                            ChkRsaYn = true;
                            ChkRacYn = true;

                            bool flag = false;

                            // flag is true when a type list loaded and the policy has a PA_DRIVER
                            // cover with a CovSi. It unchecks and disables both RSA and RAC.
                            if (policyTypeList != null && policy.PolCov != null && policy.PolCov.Any(x => x.CovCode == "PA_DRIVER" && x.CovSi != null))
                            {
                                flag = true;
                            }


                            if (ChkRsaYn)
                            {
                                IsEnableRsa = false;
                                RsaImage = "checkbox_checked.png";
                            }
                            else if (!flag && (selPolicyType != null && !string.IsNullOrWhiteSpace(selPolicyType.Code) && (selPolicyType.Code == "FC" || selPolicyType.Code == "1")))
                            {
                                IsEnableRsa = true;
                                RsaImage = "checkbox_unchecked.png";
                            }
                            else
                            {
                                IsEnableRsa = false;
                                RsaImage = "checkbox_unchecked.png";
                            }

                            if (flag)
                            {
                                ChkRsaYn = false;
                                RsaImage = "checkbox_unchecked.png";
                                IsEnableRsa = false;
                            }


                            // VELDETRO ROAD SIDE ASSISTANCE
                            if (ChkRacYn)
                            {
                                IsEnableRac = false;
                                RacImage = "checkbox_checked.png";
                            }
                            else if (!flag && (selPolicyType != null && !string.IsNullOrWhiteSpace(selPolicyType.Code) && (selPolicyType.Code == "FC" || selPolicyType.Code == "1")))
                            {
                                IsEnableRac = true;
                                RacImage = "checkbox_unchecked.png";
                            }
                            else
                            {
                                IsEnableRac = false;
                                RacImage = "checkbox_unchecked.png";
                            }

                            if (flag)
                            {
                                ChkRacYn = false;
                                RacImage = "checkbox_unchecked.png";
                                IsEnableRac = false;
                            }
                        }


                        #endregion
                    }
                    else
                    {
                        // A failed fetch leaves the labels as placeholders and both period dates
                        // empty.
                        DpkrPolFmDt = null;
                        DpkrPolToDt = null;
                    }

                }

                #region Common Actions

                ApplCountryHeightRequest = 45;

                #endregion

                #endregion

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return true;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Asks the user to confirm before the policy type changes. The prompt appears when the new
        /// type differs from the stored PolTypCrcdPtype, compared trimmed and in any case, and the
        /// policy has a PA_DRIVER cover. A stored "FC" and a pick of " fc " count as equal and pass
        /// without a prompt. Declining or an exception returns false.
        /// </summary>
        public async Task<bool> WarningIfNotOtherThanFC(string polType)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (string.IsNullOrWhiteSpace(polType) == false && string.IsNullOrEmpty(policy.PolTypCrcdPtype) == false && policy.PolTypCrcdPtype.ToLower().Trim() != polType.ToLower().Trim() && policy.PolCov != null && policy.PolCov.Any(x => x.CovCode == "PA_DRIVER"))
                {
                    if (!await NavigationService.DisplayConfirmAlert(AppResources.MultiDrvAddnConfirmation))
                    {
                        IsBusy = false;
                        if (progressDialog != null) { progressDialog.Dispose(); }
                        return false;
                    }

                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
                return true;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Same confirmation for a period change: the prompt appears when the new code differs from
        /// the stored PolPeriod and a PA_DRIVER cover exists. A null new code with a stored period
        /// throws at ToLower and returns false.
        /// </summary>
        public async Task<bool> WarningIfNotOtherThanMonthly(string polDurType)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (string.IsNullOrEmpty(policy.PolPeriod) == false && policy.PolPeriod.ToLower().Trim() != polDurType.ToLower().Trim() && policy.PolCov != null && policy.PolCov.Any(x => x.CovCode == "PA_DRIVER"))
                {
                    if (!await NavigationService.DisplayConfirmAlert(AppResources.MultiDrvAddnConfirmation))
                    {
                        IsBusy = false;
                        if (progressDialog != null) { progressDialog.Dispose(); }
                        return false;
                    }
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
                return true;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _=CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Checks whether the vehicle fits the scope of cover for the type. It returns a one-item
        /// tuple holding true on success, and null on each failure, after clearing the vehicle pick
        /// and setting a message.
        /// </summary>
        public async Task<Tuple<bool>> CheckScopeOfCoverAsync(string polType)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // A null value prints as an empty string and Double.Parse throws; the catch logs
                // it and returns null.
                double vehValue = Double.Parse(policy.PolVehValue.ToString());
                DateTime date = DateTime.Now.Date;
                string strpPolCrtDt = date.ToString("dd-MMM-yyyy");

                #region

                DateTime? Value, MinVehvalue, Maxvehvalue;

                // Below 500000, the server counts are checked first. A positive E or T count
                // clears the vehicle pick and shows the first non-blank count description, or
                // CheckScheduleErrMsg.
                if (vehValue < 500000)
                {
                    await CheckScopeOfCoverDetailsAsync(compCode, compBrnchCode, polType, strpPolCrtDt);
                    // policyECount and policyTCount are fields that CheckScopeOfCoverDetailsAsync
                    // writes only on a non-empty result, so a failed call leaves the values from
                    // an earlier check.
                    if (policyECount > 0 || policyTCount > 0)
                    {
                        selVeh = null;
                        Vehicle = "";
                        PageError = !string.IsNullOrWhiteSpace(policyECountDesc)
                            ? policyECountDesc
                            : !string.IsNullOrWhiteSpace(policyTCountDesc)
                                ? policyTCountDesc
                                : AppResources.CheckScheduleErrMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return null;
                    }
                }

                // Each of three value and type combinations asks CheckScopeOfCoverDateAsync for a
                // date. A null answer clears the vehicle pick and shows CarUpto5YrTplMsg for TPL
                // below 500000, CarZeroToTenYrFcMsg with 10 for FC at 500000 or more, or
                // CarZeroToFiveYrFcMsg with 5 for FC below. Other combinations, such as TPL at
                // 500000 or more, skip this step.
                if (vehValue < 500000 && polType == "TPL")
                {
                    Tuple<(DateTime, DateTime?, DateTime?)> result = await CheckScopeOfCoverDateAsync(compCode, compBrnchCode, polType, policy.PolVehModY.ToString());

                    if (result != null && result.Item1.Item1 != null)
                    {
                        Value = result.Item1.Item1;
                        MinVehvalue = result.Item1.Item2;
                        Maxvehvalue = result.Item1.Item3;
                    }
                    else
                    {
                        selVeh = null;
                        Vehicle = "";
                        PageError = AppResources.CarUpto5YrTplMsg;
                        IsPageError = true;
                        IsBusy = false;
                        return null;
                    }
                }
                else if (vehValue >= 500000 && polType == "FC")
                {
                    Tuple<(DateTime, DateTime?, DateTime?)> result = await CheckScopeOfCoverDateAsync(compCode, compBrnchCode, polType, policy.PolVehModY.ToString());

                    if (result != null && result.Item1.Item1 != null)
                    {
                        Value = result.Item1.Item1;
                        MinVehvalue = result.Item1.Item2;
                        Maxvehvalue = result.Item1.Item3;
                    }
                    else
                    {
                        selVeh = null;
                        Vehicle = "";
                        PageError = string.Format(AppResources.CarZeroToTenYrFcMsg, 10);
                        IsPageError = true;
                        IsBusy = false;
                        return null;
                    }
                }
                else if (vehValue < 500000 && polType == "FC")
                {
                    Tuple<(DateTime, DateTime?, DateTime?)> result = await CheckScopeOfCoverDateAsync(compCode, compBrnchCode, polType, policy.PolVehModY.ToString()); 

                    if (result != null && result.Item1.Item1 != null)
                    {
                        Value = result.Item1.Item1;
                        MinVehvalue = result.Item1.Item2;
                        Maxvehvalue = result.Item1.Item3;
                    }
                    else
                    {
                        selVeh = null;
                        Vehicle = "";
                        PageError = string.Format(AppResources.CarZeroToFiveYrFcMsg, 5);
                        IsPageError = true;
                        IsBusy = false;
                        return null;
                    }
                }

                #endregion

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return new Tuple<bool>(true);
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Reads the scope counts for the type at the given date from GetPolScopeCover and keeps
        /// the first row's ECount and TCount, as numbers and as text. An error reply sets
        /// RequestFailureMsg, and an empty reply leaves the fields unchanged.
        /// </summary>
        public async Task CheckScopeOfCoverDetailsAsync(string compCode, string compBrnchCode, string polType, string crtDt)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                ApiResponse<IEnumerable<PolicyScope>> scopeResponse = await ServiceCallAsync.GetAsync<ApiResponse<IEnumerable<PolicyScope>>>("GetPolScopeCover", new List<String>() { "compCode", "compBrnchCode", "polType", "crtDt" }, new List<String>() { compCode, compBrnchCode, polType, crtDt });

                if (scopeResponse != null)
                {
                    if (scopeResponse.IsError)
                    {
                        PageError = AppResources.RequestFailureMsg;
                        IsPageError = true;
                    }
                    else
                    {
                        var scopeResult = scopeResponse.Result;

                        if (scopeResult != null && scopeResult.Any())
                        {
                            var scopeResultOne = scopeResult.FirstOrDefault();

                            policyECount = Convert.ToInt32(scopeResultOne.ECount);
                            policyTCount = Convert.ToInt32(scopeResultOne.TCount);
                            policyECountDesc = scopeResultOne.ECount.ToString();
                            policyTCountDesc = scopeResultOne.TCount.ToString();
                        }
                    }
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _=CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes two calls. GetPolScopeCovDt gives a date kept in scopeMinVehValue.
        /// GetPolScopeCovDateDis gives optional min and max dates. The result tuple holds
        /// scopeMinVehValue.Value and those two dates, or null when the second call has no body.
        /// </summary>
        public async Task<Tuple<(DateTime, DateTime?, DateTime?)>> CheckScopeOfCoverDateAsync(string compCode, string compBrnchCode, string polType, string year)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                ApiResponse<DateTime?> scopeResponse = await ServiceCallAsync.GetAsync<ApiResponse<DateTime?>>("GetPolScopeCovDt", new List<String>() { "compCode", "compBrnchCode", "polType", "year" }, new List<String>() { compCode, compBrnchCode, polType, year });

                if (scopeResponse != null)
                {
                    // An error reply that still carries a ResponseResult goes on to the second
                    // call.
                    if (scopeResponse.IsError && scopeResponse.ResponseResult == null)
                    {
                        PageError = AppResources.RequestFailureMsg;
                        IsPageError = true;
                    }
                    else
                    {
                        var scopeResult = scopeResponse.Result;

                        // A null date keeps the scopeMinVehValue from an earlier call. If none was
                        // ever set, Value throws below and the method returns null.
                        if (scopeResult != null)
                        {
                            scopeMinVehValue = scopeResult;
                        }

                        var date = DateTime.Now;

                        // This query sends policy.PolTypCrcdPtype as polType, not the polType
                        // argument of this method.
                        HttpResponseMessage response = await ServiceCallAsync.GetResponseAsync("GetPolScopeCovDateDis", new List<string>() { "compCode", "compBrnchCode", "polType", "year", "dt" }, new List<string>() { compCode, compBrnchCode, policy.PolTypCrcdPtype, year, date.ToString("dd-MMM-yyyy") });
                        if (response != null)
                        {
                            string result = await response.Content.ReadAsStringAsync();
                            if (string.IsNullOrWhiteSpace(result) == false)
                            {
                                var scopeMinMaxVehValue = JsonConvert.DeserializeObject<PolScopeCovDateDis>(result);
                                
                                Tuple<(DateTime, DateTime?, DateTime?)> scopeDates;

                                scopeDates = scopeMinMaxVehValue != null
                                    ? new Tuple<(DateTime, DateTime?, DateTime?)>
                                        ((scopeMinVehValue.Value, scopeMinMaxVehValue.MinValue, scopeMinMaxVehValue.MaxValue))
                                    : new Tuple<(DateTime, DateTime?, DateTime?)>
                                        ((scopeMinVehValue.Value, (DateTime?)null, (DateTime?)null));

                                IsBusy = false;

                                if (progressDialog != null) { progressDialog.Dispose(); }
                                return scopeDates;
                            }
                        }
                    }
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return null;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches the user's vehicles for the product code, or 0 when PolProdCode is null, into
        /// the field and returns it. A failed reply returns the previous list unchanged, and an
        /// exception returns null.
        /// </summary>
        public async Task<ObservableCollection<DropDownListItem>> LoadVehicleListAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }
                #region Web api service

                int prodCode = App.PolProdCode != null ? App.PolProdCode.Value : 0;


                ApiResponse<List<DropDownListItem>> objResponse = await ServiceCallAsync.GetAsync<ApiResponse<List<DropDownListItem>>>("GetVehListByUser", new List<string>() { "prodCode" }, new List<string>() { prodCode.ToString() });

                if (objResponse != null && objResponse.IsError == false && objResponse.Result != null)
                {
                    listSelVehicle = new ObservableCollection<DropDownListItem>(objResponse.Result);

                }
                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return listSelVehicle;

                #endregion Web api service
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches drivers for the selected agent's code and the product code into the field and
        /// returns it. With no selected agent, the access throws and null is returned.
        /// </summary>
        public async Task<ObservableCollection<DropDownListItem>> LoadDriverListAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }
                #region Web api service

                string agtCode = CommonVariables.SelAgent.AgtCode != null ? CommonVariables.SelAgent.AgtCode : "";
                int prodCode = App.PolProdCode != null ? App.PolProdCode.Value : 0;

                ApiResponse<List<DropDownListItem>> objResponse = await ServiceCallAsync.GetAsync<ApiResponse<List<DropDownListItem>>>("GetDriverListByUser", new List<string>() { "agtcode", "prodcode" }, new List<string>() { agtCode, prodCode.ToString() });
                if (objResponse != null && objResponse.IsError == false && objResponse.Result != null)
                {
                    listSelDriver = new ObservableCollection<DropDownListItem>(objResponse.Result);
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }

                return listSelDriver;

                #endregion Web api service
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Fetches policy types for the picked vehicle's value (0 with no vehicle) and puts a
        /// placeholder item with code "-1" first. The request sends "SA" and "2" as country and
        /// product whatever the period. An error reply puts its Description in PageError, and the
        /// method returns null.
        /// </summary>
        public async Task<List<DropDownListItem>> LoadPolicyTypeList()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }
                #region Web api service

                List<DropDownListItem> cDList = null;
                string country;

                country = (selPeriodType != null && selPeriodType.Code == "1Y") ? "SA" : "";

                float fValue;

                fValue = (selVeh != null && selVeh.OwnVehValue != null) ? selVeh.OwnVehValue : 0;

                ApiResponse<List<DropDownListItem>> objResponse = await ServiceCallAsync.GetAsync<ApiResponse<List<DropDownListItem>>>("GetEffPolicyTypeList", new List<string>() { "country", "prodCode", "value" }, new List<string>() { "SA", "2", fValue.ToString() });

                if (objResponse != null)
                {
                    if (objResponse.IsError == false && objResponse.Result != null)
                    {
                        cDList = objResponse.Result;

                        if (cDList != null)
                        {
                            var cDDefaultList = new DropDownListItem
                            {
                                Code = "-1",
                                Name = AppResources.SelectDefaultText,
                                Description = AppResources.ComboBoxDefaultText
                            };
                            cDList.Insert(0, cDDefaultList);
                        }
                    }
                    else
                    {
                        PageError = objResponse.Description;
                        IsPageError = true;
                    }
                }

                IsBusy = false;

                if (progressDialog != null) { progressDialog.Dispose(); }
                return cDList;

                #endregion Web api service
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }

        #endregion Page Details Loading Functions

        #region Delete

        /// <summary>
        /// Posts a delete for one vehicle code under this policy and user and returns the reply's
        /// RECORD_CNT. A failed reply sets RequestFailureMsg and returns -1; an exception returns
        /// 0.
        /// </summary>
        public async Task<int> RemoveDataAsync(string vehCode)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                var polModel = new MobtPolCxRx();
                polModel.PolUid = PolUid;
                polModel.CrtUsr = userName;
                polModel.VehCode = new List<string>();
                polModel.VehCode.Add(vehCode);

                ApiResponse<MobtPolCxRx> objResponse = await ServiceCallAsync.PostWithJsonAsync<ApiResponse<MobtPolCxRx>>("DeleteVehicle", polModel);

                if (objResponse != null && objResponse.IsError == false && objResponse.Result != null)
                {
                    IsBusy = false;

                    if (progressDialog != null) { progressDialog.Dispose(); }
                    return objResponse.Result.RECORD_CNT;
                }


                base.PageError = AppResources.RequestFailureMsg;
                IsPageError = true;
                IsBusy = false;
                return -1;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                IsBusy = false;
                return 0;
            }
        }

        /// <summary>
        /// Posts a delete for one driver id, sent as a number, and returns the reply's RECORD_CNT.
        /// A non-numeric id throws and returns 0. A failed reply also returns 0 after setting
        /// RequestFailureMsg.
        /// </summary>
        public async Task<int> RemoveDriverDataAsync(string drvId)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                var polModel = new MobtPolCxRx();
                polModel.PolUid = PolUid;
                polModel.CrtUsr = userName;
                polModel.CoreCustId = new List<long>();
                polModel.CoreCustId.Add(Convert.ToInt64(drvId));

                ApiResponse<MobtPolCxRx> objResponse = await ServiceCallAsync.PostWithJsonAsync<ApiResponse<MobtPolCxRx>>("DeleteDriver", polModel);

                if (objResponse != null && objResponse.IsError == false && objResponse.Result != null)
                {
                    IsBusy = false;

                    if (progressDialog != null) { progressDialog.Dispose(); }

                    return objResponse.Result.RECORD_CNT;
                }

                IsBusy = false;

                base.PageError = AppResources.RequestFailureMsg;
                IsPageError = true;

                return 0;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                IsBusy = false;
                return 0;
            }
        }

        #endregion

        #region Miscellaneous Functions

        /// <summary>
        /// Removes spaces from the chassis and engine numbers and upper-cases them, so " ab 12c "
        /// becomes "AB12C". Blank values are left as they are.
        /// </summary>
        public void ReplaceExistingInClass()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (string.IsNullOrWhiteSpace(ChassisNumber) == false)
                {
                    ChassisNumber = ChassisNumber.Replace(" ", "").ToUpper();
                }
                if (string.IsNullOrWhiteSpace(EngineNumber) == false)
                {
                    EngineNumber = EngineNumber.Replace(" ", "").ToUpper();
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                _=CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        private void HideApplCountryList()
        {
            ShowApplCountryList = false;
        }

        private async Task LoadPolicyAmountAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (this.policy.PolVehValue != null && !string.IsNullOrWhiteSpace(this.policy.PolVehValue.ToString()))
                {
                    double vehValue = Convert.ToDouble(this.policy.PolVehValue);

                    this.NetPremium = vehValue;
                    await DisplayAlertAsync(AppResources.CreateFailureMsg);
                }

                IsBusy = false;
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes the given policy the working policy by reference, then loads its covers into
        /// PolCov. A "Foreign" PolVehNationDscp first replaces the plate type description with the
        /// server's text for "Private". A failed cover reply sets RequestFailureMsg and returns
        /// false, and null input returns false.
        /// </summary>
        public async Task<bool> LoadWebPolicyDetailAsync(MobtPolicy pPolicy)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = true;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                if (pPolicy != null)
                {
                    policy = pPolicy;

                    if (policy.PolVehNationDscp == "Foreign")
                    {
                        ApiResponse<string> response = await ServiceCallAsync.GetAsync<ApiResponse<string>>("GetVehiclePlateTypeDesc", "pVehPlateType", "Private");

                        if (response != null)
                        {
                            if (response.IsError == false)
                            {
                                if (!string.IsNullOrWhiteSpace(response.Result))
                                {
                                    // Removes each double quote, so a reply of "\"Text\"" is
                                    // stored as Text.
                                    policy.PolVehPlateTypeDscp = response.Result.Replace("\"", "");
                                }
                            }
                        }
                    }
                    ApiResponse<List<MobtPolCvg>> objResponse = await ServiceCallAsync.GetAsync<ApiResponse<List<MobtPolCvg>>>("GetPolCov", new List<string>() { "polUid", "compCode", "compBrnchCode" }, new List<string>() { policy.PolUid.ToString(), compCode, compBrnchCode });

                    if (objResponse != null && objResponse.IsError == false)
                    {
                        policy.PolCov = objResponse.Result;

                        IsBusy = false;

                        if (progressDialog != null) { progressDialog.Dispose(); }

                        return true;
                    }

                    base.PageError = AppResources.RequestFailureMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return false;
                }


                IsBusy = false;
                return false;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return false;
            }
        }



        #region Old Code
        /// <summary>
        /// Asks whether to add RSA, with InstallNow as the accept button and Later as the decline.
        /// The answer becomes ChkRsaYn and policy.PolRsaPrdYn. Declining unchecks the image and
        /// shows CreateFailureMsg. Accepting unchecks RAC on the page and in policy, queries
        /// GetRsaOptDisc, holds a second dialog for DefaultProgressDlgDelay, and shows the
        /// confirmation text.
        /// </summary>
        private async Task PromoptRoadServicesAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                // A vehicle must be picked first; otherwise this returns before the prompt with
                // SelVehErrMsg.
                if (selVeh == null || string.IsNullOrWhiteSpace(selVeh.Code))
                {
                    base.PageError = AppResources.SelVehErrMsg;
                    IsPageError = true;
                    IsBusy = false;
                    return;
                }

                string promptsTitle = AppResources.RoadSideAssistance;
                string message = AppResources.RoadSideAssistanceContent;
                string userResponseChoiceOne = AppResources.Later;
                string userResponseChoiceTwo = AppResources.InstallNow;

                bool userResponse = await UserDialogs.Instance.ConfirmAsync(message, promptsTitle, userResponseChoiceTwo, userResponseChoiceOne);

                this.ChkRsaYn = userResponse;

                if (this.policy != null)
                {
                    this.policy.PolRsaPrdYn = this.ChkRsaYn;
                }

                if (this.ChkRsaYn == false)
                {
                    this.RsaImage = "checkbox_unchecked.png";
                    IsBusy = false;
                    await DisplayAlertAsync(AppResources.CreateFailureMsg);
                    return;
                }

                this.ChkRacYn = false;
                this.RacImage = "checkbox_unchecked.png";
                if (this.policy != null)
                {
                    this.policy.PolRactmaYn = false;
                }

                string result = null;
                // CommonVariables.SelAgent must be set. A null agent throws here, after the answer
                // has already been stored.
                HttpResponseMessage response = await ServiceCallAsync.GetResponseAsync("GetRsaOptDisc", new List<string>() { "compCode", "compBrnchCode", "polType", "value", "crtDt", "agtCode" }, new List<string>() { compCode, compBrnchCode, policy.PolTypCrcdPtype, policy.PolVehValue.ToString(), DateTime.Now.Date.ToString("dd-MMM-yyyy"), CommonVariables.SelAgent.AgtCode });
                if (response != null)
                {
                    result = await response.Content.ReadAsStringAsync();
                    if (result != null)
                    {
                        // The body is read as an ApiResponse of string. Its Result replaces the
                        // body text when non-blank, and null replaces it otherwise.
                        var resResponse = JsonConvert.DeserializeObject<ApiResponse<String>>(result);
                        if (!string.IsNullOrWhiteSpace(resResponse.Result))
                        {
                            result = resResponse.Result;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(result) == false)
                {
                    string[] celAmtArr = result.Split('_');

                    if (!string.IsNullOrWhiteSpace(celAmtArr[0]))
                    {
                        // Keeps NetPremium as it is and turns null into 0.
                        this.NetPremium = this.NetPremium != null ? this.NetPremium.Value : 0;
                    }
                }

                IsBusy = false;

                // The using block shows a masked loading dialog for
                // AppResources.DefaultProgressDlgDelay and closes it before the alert.
                using (IProgressDialog progressDlg = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg, null, null, true, MaskType.Black))
                {
                    await Task.Delay(AppResources.DefaultProgressDlgDelay);
                }

                DisplayAlert(AppResources.RoadSideAssistanceConfComment);

                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Same flow as the RSA prompt, for RAC. The answer becomes ChkRacYn and
        /// policy.PolRactmaYn, accepting unchecks RSA on the page and in policy, and the option
        /// query goes to GetTmaMobAsstOptDisc. Unlike the RSA prompt, it does not require a picked
        /// vehicle.
        /// </summary>
        private async Task PromoptVeldetroMobileAssistAsync()
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                string promptsTitle = AppResources.VeldetroMobileAssist;
                string message = AppResources.VeldetroMobileAssistContent;
                string userResponseChoiceOne = AppResources.Later;
                string userResponseChoiceTwo = AppResources.InstallNow;

                bool userResponse = await UserDialogs.Instance.ConfirmAsync(message, promptsTitle, userResponseChoiceTwo, userResponseChoiceOne);

                this.ChkRacYn = userResponse;

                if (this.policy != null)
                {
                    this.policy.PolRactmaYn = this.ChkRacYn;
                }

                if (this.ChkRacYn == false)
                {
                    this.RacImage = "checkbox_unchecked.png";
                    IsBusy = false;
                    await DisplayAlertAsync(AppResources.CreateFailureMsg);
                    return;
                }

                this.ChkRsaYn = false;
                this.RsaImage = "checkbox_unchecked.png";
                if (this.policy != null)
                {
                    this.policy.PolRsaPrdYn = false;
                }

                string result = null;
                HttpResponseMessage response = await ServiceCallAsync.GetResponseAsync("GetTmaMobAsstOptDisc", new List<string>() { "compCode", "compBrnchCode", "polType", "value", "crtDt", "agtCode" }, new List<string>() { compCode, compBrnchCode, policy.PolTypCrcdPtype, policy.PolVehValue.ToString(), DateTime.Now.Date.ToString("dd-MMM-yyyy"), CommonVariables.SelAgent.AgtCode });
                if (response != null)
                {
                    result = await response.Content.ReadAsStringAsync();
                    if (result != null)
                    {
                        var resResponse = JsonConvert.DeserializeObject<ApiResponse<String>>(result);
                        if (!string.IsNullOrWhiteSpace(resResponse.Result))
                        {
                            result = resResponse.Result;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }

                if (string.IsNullOrWhiteSpace(result) == false)
                {
                    string[] celAmtArr = result.Split('_');

                    if (!string.IsNullOrWhiteSpace(celAmtArr[0]))
                    {
                        this.NetPremium = this.NetPremium != null ? this.NetPremium.Value : 0;
                    }
                }

                IsBusy = false;

                using (IProgressDialog progressDlg = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg, null, null, true, MaskType.Black))
                {
                    await Task.Delay(AppResources.DefaultProgressDlgDelay);
                }

                DisplayAlert(AppResources.VeldetroMobileAssistConfComment);
                if (progressDialog != null) { progressDialog.Dispose(); }
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
            }
        }

        /// <summary>
        /// Posts a prepared policy to SetMobtPolicy and returns the reply's Result. It returns an
        /// empty string after a failed reply, with RequestFailureMsg set, and null after an
        /// exception.
        /// </summary>
        private async Task<string> PostPolicyWithPostAsync(MobtPolicy checkInfo, string authkey, string token, string ioStorage)
        {
            IProgressDialog progressDialog = null;
            try
            {
                if (AppResources.ShowProgressDialog.ToLower() == "yes")
                {
                    IsBusy = false;
                    progressDialog = UserDialogs.Instance.Loading(AppResources.PleaseWaitMsg);
                }

                var responseResult = string.Empty;

                ApiResponse<string> objResponse = await ServiceCallAsync.PostWithJsonAsync<ApiResponse<string>>("SetMobtPolicy", checkInfo);

                if (objResponse != null && objResponse.IsError == false)
                {
                    responseResult = objResponse.Result;
                }
                else
                {
                    base.PageError = AppResources.RequestFailureMsg;
                    IsPageError = true;
                }

                return responseResult;
            }
            catch (Exception ex)
            {
                if (progressDialog != null)
                {
                    progressDialog.Dispose();
                }
                await CommonFunctions.LogErrorAsync(Convert.ToString(ex.Message), ex.StackTrace);
                return null;
            }
        }
        #endregion

        #endregion
        #endregion
    }
}
