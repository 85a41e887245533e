/*
 * Backs a vehicle policy search screen. Bindable flags choose which plate-entry layout is visible,
 * drop-down picks are stored in properties, and the find command turns those picks into a
 * MobtVehicle filter for PolicyRepository.Filter. Every property setter raises OnPropertyChanged
 * so bound views refresh. The layout flags are set by the plate-1 and nationality commands and
 * read again by the find command, so what gets sent depends on the last layout chosen. The result
 * is wrapped in a SearchPolicyModel and pushed on a SearchPolicyResultsPage built with the three
 * custom-frame flags.
 */
using Acr.UserDialogs;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Entities.MobClasses;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.Repository;
using IxtaDex.Shared.Services;
using IxtaDex.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class SearchPolicyViewModel : BaseViewModel
    {
        #region Properties
        /// <summary>
        /// Visibility of the nationality list. ExecuteViewNationalityTapCommand toggles it, and
        /// ExecuteNationalitySelectedCommand clears it once an item is picked.
        /// </summary>
        private bool showNationalityList;
        public bool ShowNationalityList
        {
            get { return showNationalityList; }
            set
            {
                showNationalityList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visibility of the class-of-use list. The tap command toggles it, and a class-of-use pick
        /// clears it after a 200 ms delay.
        /// </summary>
        private bool showClassofUseList;
        public bool ShowClassofUseList
        {
            get { return showClassofUseList; }
            set
            {
                showClassofUseList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Set only when the first plate part's key is "42". Every plate-1 pick clears it before
        /// the switch runs.
        /// </summary>
        private bool showVehicleTypeList;
        public bool ShowVehicleTypeList
        {
            get { return showVehicleTypeList; }
            set
            {
                showVehicleTypeList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Layout flag set by plate-1 keys "0" to "13" or by nationality "10002". Find copies plate
        /// parts 1 to 3 for this layout only when part 3 has a value other than "0".
        /// </summary>
        private bool showLeftMidRightSstack;
        public bool ShowLeftMidRightSstack
        {
            get { return showLeftMidRightSstack; }
            set
            {
                showLeftMidRightSstack = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Layout flag set by plate-1 keys "30" to "35" or by nationality "10003". When it is true,
        /// find refuses to search without a class of use and sends only plate parts whose value
        /// isn't "0".
        /// </summary>
        private bool showKuwaitiGrid;
        public bool ShowKuwaitiGrid
        {
            get { return showKuwaitiGrid; }
            set
            {
                showKuwaitiGrid = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Layout flag set by plate-1 keys "36" to "41". Find sends each of plate parts 1 to 3
        /// whose value isn't "0", with no class-of-use check.
        /// </summary>
        private bool showEmiratesGrid;
        public bool ShowEmiratesGrid
        {
            get { return showEmiratesGrid; }
            set
            {
                showEmiratesGrid = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Layout flag set by plate-1 key "43". Find then reads plates 10, 11, 12, 21 and 22 and
        /// the class of use, and it needs an owner id, plate 10 or plate 12.
        /// </summary>
        private bool showMainRegistrationNumberFrame;
        public bool ShowMainRegistrationNumberFrame
        {
            get { return showMainRegistrationNumberFrame; }
            set
            {
                showMainRegistrationNumberFrame = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// When this flag or either of the next two custom-frame flags is true, find copies plate
        /// parts 1 to 3 unfiltered into the custom plate fields. All three flags are also passed to
        /// the results page constructor.
        /// </summary>
        private bool showLeftCustomFrame;
        public bool ShowLeftCustomFrame
        {
            get { return showLeftCustomFrame; }
            set
            {
                showLeftCustomFrame = value;
                OnPropertyChanged();
            }
        }

        private bool showMidCustomFrame;
        public bool ShowMidCustomFrame
        {
            get { return showMidCustomFrame; }
            set
            {
                showMidCustomFrame = value;
                OnPropertyChanged();
            }
        }

        private bool showRightCustomFrame;
        public bool ShowRightCustomFrame
        {
            get { return showRightCustomFrame; }
            set
            {
                showRightCustomFrame = value;
                OnPropertyChanged();
            }
        }



        /// <summary>
        /// Arrow rotation in degrees: 90 while the nationality list is open, 0 when it is closed.
        /// </summary>
        private int nationalityDownArrowRotation;
        public int NationalityDownArrowRotation
        {
            get { return nationalityDownArrowRotation; }
            set
            {
                nationalityDownArrowRotation = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Arrow rotation for the class-of-use list: 90 open, 0 closed. Nationality "10000" sets it
        /// to 90 even while it closes the list.
        /// </summary>
        private int classofUseDownArrowRotation;
        public int ClassofUseDownArrowRotation
        {
            get { return classofUseDownArrowRotation; }
            set
            {
                classofUseDownArrowRotation = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Source items for the nationality list. The picked item's ItemText becomes
        /// NationalityLbl.
        /// </summary>
        private List<DropDownListItem> listVehNationality;
        public List<DropDownListItem> ListVehNationality
        {
            get { return listVehNationality; }
            set
            {
                listVehNationality = value;
                OnPropertyChanged();
            }
        }

        private List<DropDownListItem> listClassOfUse;
        public List<DropDownListItem> ListClassOfUse
        {
            get { return listClassOfUse; }
            set
            {
                listClassOfUse = value;
                OnPropertyChanged();
            }
        }
        private List<DropDownListItem> listVehPlate1;
        public List<DropDownListItem> ListVehPlate1
        {
            get { return listVehPlate1; }
            set
            {
                listVehPlate1 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Also the lookup that keeps plate 2 and plate 10 in step. A plate-1 pick with key "30"
        /// and each plate-10 pick search it for the item whose ItemValue is equal to the picked
        /// one.
        /// </summary>
        private List<DropDownListItem> listVehPlate2;
        public List<DropDownListItem> ListVehPlate2
        {
            get { return listVehPlate2; }
            set
            {
                listVehPlate2 = value;
                OnPropertyChanged();
            }
        }
        private List<DropDownListItem> listVehPlate3;
        public List<DropDownListItem> ListVehPlate3
        {
            get { return listVehPlate3; }
            set
            {
                listVehPlate3 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The find command builds its own local MobtVehicle with the same name, so a search does
        /// not write this property.
        /// </summary>
        private MobtVehicle selectedMobtVehicle;
        public MobtVehicle mobtVehicle
        {
            get { return selectedMobtVehicle; }
            set
            {
                selectedMobtVehicle = value;
                OnPropertyChanged();
            }
        }

        private string nationality;
        public string Nationality
        {
            get { return nationality; }
            set
            {
                nationality = value;
                OnPropertyChanged();
            }
        }
        private string nationalityLbl;
        public string NationalityLbl
        {
            get { return nationalityLbl; }
            set
            {
                nationalityLbl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sent as VehRegNo. A non-empty value alone is enough to pass find's "something entered"
        /// check.
        /// </summary>
        private string regNo;
        public string RegNo
        {
            get { return regNo; }
            set
            {
                regNo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sent as OwnerId. It passes find's first check on its own, and in the main-registration
        /// layout it can stand in for plates 10 and 12.
        /// </summary>
        private string ownerId;
        public string OwnerId
        {
            get { return ownerId; }
            set
            {
                ownerId = value;
                OnPropertyChanged();
            }
        }

        private string classOfUseLbl;
        public string ClassOfUseLbl
        {
            get { return classOfUseLbl; }
            set
            {
                classOfUseLbl = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Becomes VehPolicyClassId when it is non-empty and the nationality value isn't "10000".
        /// Otherwise ClassOfUse is used.
        /// </summary>
        private string vehicleTypeLbl;
        public string VehicleTypeLbl
        {
            get { return vehicleTypeLbl; }
            set
            {
                vehicleTypeLbl = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Fallback policy class id, used when VehicleTypeLbl is empty or the nationality value is
        /// "10000".
        /// </summary>
        private string classOfUse;

        public string ClassOfUse
        {
            get { return classOfUse; }
            set
            {
                classOfUse = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Set by ExecuteNationalitySelectedCommand. Find copies its ItemValue to VehNationalityId
        /// and compares it with "10000" when choosing the policy class.
        /// </summary>
        private DropDownListItem ddliSelVehNation;

        public DropDownListItem DdliSelVehNation
        {
            get { return ddliSelVehNation; }
            set
            {
                ddliSelVehNation = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// What counts as "no class of use" differs by layout: the Kuwaiti layout stops on null or
        /// "-1", while the main-registration layout skips a value of "0".
        /// </summary>
        private DropDownListItem ddliSelClassOfUse;
        public DropDownListItem DdliSelClassOfUse
        {
            get { return ddliSelClassOfUse; }
            set
            {
                ddliSelClassOfUse = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Its ItemKey picks the layout in ExecutePlate1SelectedCommand, and its ItemValue is what
        /// find sends as the first plate part.
        /// </summary>
        private DropDownListItem ddliSelPlate1;
        public DropDownListItem DdliSelPlate1
        {
            get { return ddliSelPlate1; }
            set
            {
                ddliSelPlate1 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Set directly by a plate-10 pick, or by a plate-1 pick with key "30", which takes the
        /// ListVehPlate2 item with the same ItemValue. If there is no match it becomes null.
        /// </summary>
        private DropDownListItem ddliSelPlate10;
        public DropDownListItem DdliSelPlate10
        {
            get { return ddliSelPlate10; }
            set
            {
                ddliSelPlate10 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read only by find in the main-registration layout, where a value of "0" is left out.
        /// </summary>
        private DropDownListItem ddliSelPlate11;
        public DropDownListItem DdliSelPlate11
        {
            get { return ddliSelPlate11; }
            set
            {
                ddliSelPlate11 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Also part of find's first check. A non-empty ItemValue, even "0", counts as input there.
        /// </summary>
        private DropDownListItem ddliSelPlate12;
        public DropDownListItem DdliSelPlate12
        {
            get { return ddliSelPlate12; }
            set
            {
                ddliSelPlate12 = value;
                OnPropertyChanged();
            }
        }

        private DropDownListItem ddliSelPlate2;
        public DropDownListItem DdliSelPlate2
        {
            get { return ddliSelPlate2; }
            set
            {
                ddliSelPlate2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Find's first check counts it as input whenever it is non-null, whatever its value.
        /// </summary>
        private DropDownListItem ddliSelPlate21;
        public DropDownListItem DdliSelPlate21
        {
            get { return ddliSelPlate21; }
            set
            {
                ddliSelPlate21 = value;
                OnPropertyChanged();
            }
        }

        private DropDownListItem ddliSelPlate22;
        public DropDownListItem DdliSelPlate22
        {
            get { return ddliSelPlate22; }
            set
            {
                ddliSelPlate22 = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Find's first check treats a value of "0" here like no pick. In the left-mid-right
        /// layout, parts 1 to 3 are sent only when this holds another value.
        /// </summary>
        private DropDownListItem ddliSelPlate3;
        public DropDownListItem DdliSelPlate3
        {
            get { return ddliSelPlate3; }
            set
            {
                ddliSelPlate3 = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Constructor & Start
        /// <summary>
        /// Each parameterised command casts its CommandParameter to DropDownListItem when it runs.
        /// A parameter of another type throws InvalidCastException at that point, not at
        /// construction.
        /// </summary>
        public SearchPolicyViewModel()
        {
            CountrySelectedCommand = new Command(ExecuteCountrySelectedCommand);
            Plate1SelectedCommand = new Command((sender) => ExecutePlate1SelectedCommand((DropDownListItem)sender));
            Plate2SelectedCommand = new Command((sender) => ExecutePlate2SelectedCommand((DropDownListItem)sender));
            Plate3SelectedCommand = new Command((sender) => ExecutePlate3SelectedCommand((DropDownListItem)sender));
            Plate10SelectedCommand = new Command((sender) => ExecutePlate10SelectedCommand((DropDownListItem)sender));
            Plate12SelectedCommand = new Command((sender) => ExecutePlate12SelectedCommand((DropDownListItem)sender));
            Plate22SelectedCommand = new Command((sender) => ExecutePlate22SelectedCommand((DropDownListItem)sender));
            ViewClassofUseTapCommand = new Command(ExecuteViewClassofUseTapCommand);
            ClassofUseSelectedCommand = new Command((sender) => ExecuteClassofUseSelectedCommand((DropDownListItem)sender));
            FindClickedCommand = new Command(ExecuteFindClickedCommand);
            ViewNationalityTapCommand = new Command(ExecuteViewNationalityTapCommand);
            NationalitySelectedCommand = new Command((sender) => ExecuteNationalitySelectedCommand((DropDownListItem)sender));

        }

        #endregion




        #region Commands
        public ICommand CountrySelectedCommand { get; private set; }
        public ICommand Plate1SelectedCommand { get; private set; }
        public ICommand Plate2SelectedCommand { get; private set; }
        public ICommand Plate3SelectedCommand { get; private set; }
        public ICommand Plate10SelectedCommand { get; private set; }
        public ICommand Plate12SelectedCommand { get; private set; }
        public ICommand Plate22SelectedCommand { get; private set; }
        public ICommand ViewClassofUseTapCommand { get; private set; }
        public ICommand ClassofUseSelectedCommand { get; private set; }

        /// <summary>
        /// Stores the pick, then clears the five layout flags so that at most one is on after the
        /// switch. Custom-frame flags are not touched. Example: key "31" leaves only
        /// ShowKuwaitiGrid true, while key "-1" or an unlisted key leaves all five false.
        /// </summary>
        async void ExecutePlate1SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate1 = item;

            // For key "30", plate 10 takes the ListVehPlate2 item with the same ItemValue, or
            // null. The flag reset below does not touch it.
            if (item.ItemKey == "30") DdliSelPlate10 = ListVehPlate2.Where(a => a.ItemValue.Equals(item.ItemValue)).FirstOrDefault();

            ShowVehicleTypeList = false;
            ShowLeftMidRightSstack = false;
            ShowKuwaitiGrid = false;
            ShowEmiratesGrid = false;
            ShowMainRegistrationNumberFrame = false;

            // Keys map to layouts: "0"–"13" left-mid-right stack, "30"–"35" Kuwaiti grid,
            // "36"–"41" Emirates grid, "42" vehicle type list, "43" main registration frame.
            switch (item.ItemKey)
            {
                case "-1":
                    break;
                case "0":
                    ShowLeftMidRightSstack = true;
                    break;
                case "1":
                    ShowLeftMidRightSstack = true;
                    break;
                case "2":
                    ShowLeftMidRightSstack = true;
                    break;
                case "3":
                    ShowLeftMidRightSstack = true;
                    break;
                case "4":
                    ShowLeftMidRightSstack = true;
                    break;
                case "5":
                    ShowLeftMidRightSstack = true;
                    break;
                case "6":
                    ShowLeftMidRightSstack = true;
                    break;
                case "7":
                    ShowLeftMidRightSstack = true;
                    break;
                case "8":
                    ShowLeftMidRightSstack = true;
                    break;
                case "9":
                    ShowLeftMidRightSstack = true;
                    break;
                case "10":
                    ShowLeftMidRightSstack = true;
                    break;
                case "11":
                    ShowLeftMidRightSstack = true;
                    break;
                case "12":
                    ShowLeftMidRightSstack = true;
                    break;
                case "13":
                    ShowLeftMidRightSstack = true;
                    break;
                case "30":
                    ShowKuwaitiGrid = true;
                    break;
                case "31":
                    ShowKuwaitiGrid = true;
                    break;
                case "32":
                    ShowKuwaitiGrid = true;
                    break;
                case "33":
                    ShowKuwaitiGrid = true;
                    break;
                case "34":
                    ShowKuwaitiGrid = true;
                    break;
                case "35":
                    ShowKuwaitiGrid = true;
                    break;
                case "36":
                    ShowEmiratesGrid = true;
                    break;
                case "37":
                    ShowEmiratesGrid = true;
                    break;
                case "38":
                    ShowEmiratesGrid = true;
                    break;
                case "39":
                    ShowEmiratesGrid = true;
                    break;
                case "40":
                    ShowEmiratesGrid = true;
                    break;
                case "41":
                    ShowEmiratesGrid = true;
                    break;
                case "42":
                    ShowVehicleTypeList = true;
                    break;
                case "43":
                    ShowMainRegistrationNumberFrame = true;
                    break;
                default:
                    break;
            }
        }
        async void ExecutePlate2SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate2 = item;
        }
        async void ExecutePlate3SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate3 = item;
        }
        async void ExecutePlate10SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate10 = item;
            // Mirrors the plate-10 pick into plate 2 by matching ItemValue in ListVehPlate2, so
            // the Kuwaiti and Emirates blocks in find send it as VehPlate2. With no match, plate 2
            // becomes null.
            DdliSelPlate2 = ListVehPlate2.Where(a => a.ItemValue.Equals(item.ItemValue)).FirstOrDefault();
        }

        async void ExecutePlate12SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate12 = item;
        }

        async void ExecutePlate22SelectedCommand(DropDownListItem item)
        {
            DdliSelPlate22 = item;
        }

        async void ExecuteClassofUseSelectedCommand(DropDownListItem item)
        {
            // Waits 200 ms before applying the pick, closing the list, copying ItemText to the
            // label and resetting the arrow.
            await Task.Delay(200);
            DdliSelClassOfUse = item;
            ShowClassofUseList = false;
            ClassOfUseLbl = DdliSelClassOfUse.ItemText;
            ClassofUseDownArrowRotation = 0;
        }
        void ExecuteViewClassofUseTapCommand()
        {
            ShowClassofUseList = !ShowClassofUseList;
            // The arrow follows the new visibility: 90 when the list has just opened, 0 when it
            // has closed.
            ClassofUseDownArrowRotation = ShowClassofUseList == true ? 90 : 0;
        }
        public ICommand FindClickedCommand
        {
            set;
            get;
        }
        public ICommand ViewNationalityTapCommand
        {
            set;
            get;
        }
        void ExecuteViewNationalityTapCommand()
        {
            ShowNationalityList = !ShowNationalityList;
            NationalityDownArrowRotation = ShowNationalityList == true ? 90 : 0;
        }

        public ICommand NationalitySelectedCommand
        {
            set;
            get;
        }
        async void ExecuteFindClickedCommand()
        {
            // At least one of these must be present: RegNo, OwnerId, plate 3 other than "0", plate
            // 21, or a non-empty plate-12 value. Example: with only plate 1 picked, the error
            // snackbar shows and nothing is searched or shown as loading.
            if (string.IsNullOrEmpty(RegNo) && string.IsNullOrEmpty(OwnerId) && (DdliSelPlate3 == null || DdliSelPlate3.ItemValue == "0") && ddliSelPlate21 == null && string.IsNullOrEmpty(DdliSelPlate12?.ItemValue))
            {
                await PageDialogService.DisplaySnackbarAsync(MobResources.General.Search_Errors, "", AppLinks.ErrorColor);
                return;
            }

            // Declared before the try so the finally block can close the loading dialog on every
            // exit, including early returns and exceptions.
            IProgressDialog _progress = null;
            try
            {
                _progress = UserDialogs.Instance.Loading(MobResources.General.Executing);

                var mobtVehicle = new MobtVehicle();
                mobtVehicle.OwnerId = OwnerId;
                mobtVehicle.VehRegNo = RegNo;
                // Example: VehicleTypeLbl "X" with nationality "10002" gives "X". The same label
                // with nationality "10000", or an empty label, gives ClassOfUse.
                mobtVehicle.VehPolicyClassId = string.IsNullOrEmpty(VehicleTypeLbl) ? ClassOfUse : DdliSelVehNation.ItemValue == "10000" ? ClassOfUse : VehicleTypeLbl;
                mobtVehicle.VehNationalityId = DdliSelVehNation.ItemValue;

                if (ShowKuwaitiGrid == true)
                {
                    // In the Kuwaiti layout, a real class of use overrides the policy class chosen
                    // above and is also sent as VehClassOfUseId.
                    if (!string.IsNullOrEmpty(DdliSelClassOfUse?.ItemValue) && DdliSelClassOfUse.ItemValue != "-1")
                    {
                        mobtVehicle.VehPolicyClassId = DdliSelClassOfUse.ItemValue;
                        mobtVehicle.VehClassOfUseId = DdliSelClassOfUse.ItemValue;
                    }
                    // No class of use, or "-1", is treated as "no class of use chosen" and stops
                    // the search for the Kuwaiti layout. The return still runs the finally block,
                    // so the loading dialog is closed.
                    if (DdliSelClassOfUse == null || DdliSelClassOfUse.ItemValue == "-1")
                    {
                        await PageDialogService.DisplaySnackbarAsync(MobResources.General.Search_Errors, MobResources.General.Search_Error_NoClassofUse, AppLinks.ErrorColor);
                        return;
                    }
                    // A part whose value is "0" is treated as unset and left null on the filter.
                    if (DdliSelPlate1 != null && DdliSelPlate1.ItemValue != "0") mobtVehicle.VehPlate1 = DdliSelPlate1.ItemValue;
                    if (DdliSelPlate2 != null && DdliSelPlate2.ItemValue != "0") mobtVehicle.VehPlate2 = DdliSelPlate2.ItemValue;
                    if (DdliSelPlate3 != null && DdliSelPlate3.ItemValue != "0") mobtVehicle.VehPlate3 = DdliSelPlate3.ItemValue;
                }

                // The layout blocks run in sequence. If more than one flag is true, a later block
                // can overwrite plate values set by an earlier one.
                if (ShowEmiratesGrid == true)
                {
                    if (DdliSelPlate1 != null && DdliSelPlate1.ItemValue != "0") mobtVehicle.VehPlate1 = DdliSelPlate1.ItemValue;
                    if (DdliSelPlate2 != null && DdliSelPlate2.ItemValue != "0") mobtVehicle.VehPlate2 = DdliSelPlate2.ItemValue;
                    if (DdliSelPlate3 != null && DdliSelPlate3.ItemValue != "0") mobtVehicle.VehPlate3 = DdliSelPlate3.ItemValue;
                }

                // Unlike the grids above, this layout sends all three plate parts only when the
                // third part has a value other than "0". The first two are copied even if their
                // value is "0" or unpicked.
                if (ShowLeftMidRightSstack == true && !string.IsNullOrEmpty(DdliSelPlate3?.ItemValue) && DdliSelPlate3.ItemValue != "0")
                {
                    mobtVehicle.VehPlate1 = DdliSelPlate1?.ItemValue;
                    mobtVehicle.VehPlate2 = DdliSelPlate2?.ItemValue;
                    mobtVehicle.VehPlate3 = DdliSelPlate3.ItemValue;
                }

                if (ShowMainRegistrationNumberFrame == true)
                {
                    // Each main-registration plate part and the class of use are copied only when
                    // picked and not "0".
                    if (DdliSelPlate22 != null && DdliSelPlate22.ItemValue != "0") mobtVehicle.VehPlate22 = DdliSelPlate22.ItemValue;
                    if (DdliSelPlate21 != null && DdliSelPlate21.ItemValue != "0") mobtVehicle.VehPlate21 = DdliSelPlate21.ItemValue;
                    if (DdliSelPlate12 != null && DdliSelPlate12.ItemValue != "0") mobtVehicle.VehPlate12 = DdliSelPlate12.ItemValue;
                    if (DdliSelPlate11 != null && DdliSelPlate11.ItemValue != "0") mobtVehicle.VehPlate11 = DdliSelPlate11.ItemValue;
                    if (DdliSelPlate10 != null && DdliSelPlate10.ItemValue != "0") mobtVehicle.VehPlate10 = DdliSelPlate10.ItemValue;
                    if (DdliSelClassOfUse != null && DdliSelClassOfUse.ItemValue != "0") mobtVehicle.VehClassOfUseId = DdliSelClassOfUse.ItemValue;
                    // This check uses the raw values, so a plate 10 or plate 12 of "0" passes it
                    // even though that plate was not copied above. Example: no owner, plate 10
                    // "0", no plate 12 means the search runs with no main plate.
                    if (string.IsNullOrEmpty(OwnerId) && string.IsNullOrEmpty(DdliSelPlate10?.ItemValue) && string.IsNullOrEmpty(DdliSelPlate12?.ItemValue))
                    {
                        await PageDialogService.DisplaySnackbarAsync(MobResources.General.Search_Errors, MobResources.General.Search_Error_NoMainRegNumber, AppLinks.ErrorColor);
                        _progress.Cancel();
                        return;
                    }
                }

                // Custom frames copy plate parts 1 to 3 as they are, so null and "0" both go
                // through unchanged.
                if (ShowLeftCustomFrame == true || ShowMidCustomFrame == true || ShowRightCustomFrame == true)
                {
                    mobtVehicle.VehCustomPlate1 = DdliSelPlate1?.ItemValue;
                    mobtVehicle.VehCustomPlate2 = DdliSelPlate2?.ItemValue;
                    mobtVehicle.VehCustomPlate3 = DdliSelPlate3?.ItemValue;
                }
                // The filter result goes into the model, and the results page is pushed with it
                // after the awaited call returns.
                var policy = await PolicyRepository.Filter(mobtVehicle);

                var model = new SearchPolicyModel(policy);
                await PageService.PushAsync(new SearchPolicyResultsPage(ShowLeftCustomFrame, ShowMidCustomFrame, ShowRightCustomFrame), PageConstants.SearchPolicyResultsPage, model, false);

            }
            catch (Exception ex)
            {
                // A failure is only written to the console with its stack trace and no message is
                // shown. The finally block still closes the loading dialog.
                Console.WriteLine("Error Search: " + ex.StackTrace);
            }
            finally
            {
                if (_progress != null) _progress.Cancel();
            }

        }
        async void ExecuteCountrySelectedCommand()
        {
            await Task.Delay(200);
        }

        #endregion


        #region Helpers

        void SwitchPlates(string nationality)
        {
            switch (nationality)
            {
                case "10000":
                    ShowVehicleTypeList = false;
                    break;
                case "10001":
                    break;
                case "10002":
                    break;
                case "10003":
                    break;
                default:
                    break;
            }
        }

        #region Able to deprecate
        /// <summary>
        /// Hides the left-mid-right stack and Kuwaiti grid first, stores the pick, closes the list,
        /// sets the label and resets the arrow, then re-enables a layout by ItemValue. Example:
        /// "10003" shows only the Kuwaiti grid and "10002" only the stack. The Emirates,
        /// main-registration and vehicle-type flags stay as they were.
        /// </summary>
        void ExecuteNationalitySelectedCommand(DropDownListItem item)
        {
            try
            {
                ShowLeftMidRightSstack = false;
                ShowKuwaitiGrid = false;

                this.DdliSelVehNation = item;
                ShowNationalityList = false;
                NationalityLbl = this.DdliSelVehNation.ItemText;
                NationalityDownArrowRotation = 0;
                switch (this.DdliSelVehNation.ItemValue)
                {
                    // Besides hiding both layouts, "10000" closes the class-of-use list but leaves
                    // its arrow at 90.
                    case "10000":
                        this.ShowLeftMidRightSstack = false;
                        this.ShowKuwaitiGrid = false;
                        ClassofUseDownArrowRotation = 90;
                        this.ShowClassofUseList = false;
                        break;
                    case "10001":
                        this.ShowLeftMidRightSstack = false;
                        this.ShowKuwaitiGrid = false;
                        ShowClassofUseList = false;
                        break;
                    case "10002":
                        this.ShowLeftMidRightSstack = true;
                        this.ShowKuwaitiGrid = false;
                        break;
                    case "10003":
                        this.ShowLeftMidRightSstack = false;
                        this.ShowKuwaitiGrid = true;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion
    }
}
