/*
 * Backs the vehicle add and edit form and the vehicle list: dropdown lists, selections, visibility
 * flags and the commands that drive them. The constructor picks add or edit mode and wires every
 * command. Editing the ID sets IsIdChanged. The next ID unfocus or nationality pick then posts
 * mobtVehicle to the plate-reference endpoint and rebuilds the plate lists, keeping the current
 * selections first. Saving copies each selection into mobtVehicle, checks the required IDs, posts
 * it, can upload a picked photo, reloads the list and pops the page. The plate-layout methods only
 * switch which plate frames and grids are visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.Enums;
using IxtaDex.Heleper;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class VehicleViewModel : BaseViewModel
    {
        #region Globalvariables
        /// <summary>
        /// Starts true, so the Kuwaiti grid is the only plate layout shown before any Show*Plate
        /// method runs. Every other frame flag below starts false.
        /// </summary>
        private bool _showKuwaitiGrid = true;
        private bool _showEmiratesGrid = false;
        private bool _showMainRegistrationNumberFrame = false;
        private bool _showCommonRegistrationNumberFrame = false;
        private bool _showLeftCustomFrame = false;
        private bool _showMidCustomFrame = false;
        private bool _showRightCustomFrame = false;
        /// <summary>
        /// Backs IsTypeEnabled. The constructor sets it true only in add mode and false on the
        /// other branch.
        /// </summary>
        private bool _isTypeEnabled = false;
        /// <summary>
        /// Backs PageLoaded. The constructor sets it true only when it is given an existing
        /// vehicle's serial number (srlNo &gt; 0).
        /// </summary>
        private bool _pageLoaded = false;
        /// <summary>
        /// Set true by ExecuteIdChangedCommand. While it is true, losing focus on the ID or picking
        /// a nationality sends a plate-reference request.
        /// </summary>
        private bool _isIdChanged = false;
       
        /// <summary>
        /// Rotation values, in degrees, for each dropdown's arrow icon. They are 0 after a reset
        /// and 90 after a make-year, model or colour pick.
        /// </summary>
        private int _nationalityDownArrowRotation=0;
        private int _classofUseDownArrowRotation=0;
        private int _vehicleTypeDownArrowRotation=0;
        private int _yearofMakeDownArrowRotation=0;
        private int _makeModelDownArrowRotation=0;
        private int _colorDownArrowRotation=0;
        private int _makeYearDownArrowRotation=0;
        private int _modelDownArrowRotation=0;
        private int _colourDownArrowRotation=0;


        /// <summary>
        /// Serial number of the vehicle being edited. 0 means there is no existing vehicle, and
        /// ExecuteAddCarButtonClickedCommand then opens the page in add mode.
        /// </summary>
        private long _srlNo = 0;

        /// <summary>
        /// Item sources for the dropdowns. The plate lists below are replaced as whole list objects
        /// at the end of a successful plate-reference request.
        /// </summary>
        private List<DropDownListItem> _listVehNationality;
        private List<DropDownListItem> _listClassOfUse;
        private List<DropDownListItem> _listVehType;
        private List<DropDownListItem> _listColor;
        private List<DropDownListItem> _listVehModel;
        private List<DropDownListItem> _listVehMakeYear =null;
        /// <summary>
        /// Plate option lists. They stay null until a plate-reference request succeeds and
        /// publishes the response lists into them.
        /// </summary>
        private List<DropDownListItem> _listVehPlate1 = null;
        private List<DropDownListItem> _listVehPlate2 = null;
        private List<DropDownListItem> _listVehPlate3 = null;
        private List<DropDownListItem> _newModelList = null;


        /// <summary>
        /// Request body for both the plate-reference call and the add/update call. The constructor
        /// creates it only in add mode, so on the other branch it stays null after construction.
        /// </summary>
        private MobtVehicle _mobtVehicle;
        private string _regNo;
        private string _ownerId;
        private string _ownerName;
        private string _nationalityLbl;
        private string _classOfUseLbl;
        private string _vehicleTypeLbl;
        private string _makeYearLbl;
        private string _modelLbl;
        private string _colourLbl;
        private string _nationality;
        private string _classOfUse;
        private string _vehicleType;
        private string _makeYear;
        private string _model;
        private string _make;
        private string _colour;
        private string _searchText;
        /// <summary>
        /// Current dropdown selections. ExecuteSaveClickedCommand copies each selection's trimmed
        /// Value into mobtVehicle, and writes "-1" when a selection is null.
        /// </summary>
        private DropDownListItem _ddliSelVehNation;
        private DropDownListItem _ddliSelVehColor;
        private DropDownListItem _ddliSelVehModel;
        private DropDownListItem _ddliSelVehType=null;
       
        private DropDownListItem _ddliSelClassOfUse;
        private DropDownListItem _ddliSelMakeYear=null;
        
        /// <summary>
        /// Plate selections, one per plate segment. Suffixes 1, 2, 3, 10, 12 and 22 pair with the
        /// response list of the same number. Segment 21 pairs with PlateRef20. Plate11 is used only
        /// to filter the PlateRef2 list.
        /// </summary>
        private DropDownListItem _ddliSelPlate1=null;
        private DropDownListItem _ddliSelPlate10 = null;
        private DropDownListItem _ddliSelPlate11 = null;
        private DropDownListItem _ddliSelPlate12 = null;

        private DropDownListItem _ddliSelPlate2= null;
        private DropDownListItem _ddliSelPlate21 = null;
        private DropDownListItem _ddliSelPlate22 = null;
       
        private DropDownListItem _ddliSelPlate3= null;
        /// <summary>
        /// Backs GotoVehicleList, which is set true after a save that the server accepts.
        /// </summary>
        private bool _gotoVehicleList;

        /// <summary>
        /// Upload button label and colours. The constructor picks a plain style, or the accented
        /// "Upload/Change Documents" style when editing an existing vehicle.
        /// </summary>
        private string _uploadLbl;
        private Color _uploadBtnBackgroundColor;
        private Color _uploadBtnTextColor;
        private Color _uploadBtnBorderColor;

        private MediaFile _mediaFile;
        #endregion

        #region Properties

        /// <summary>
        /// Visibility flags for the six dropdown lists. These are plain auto-properties, so
        /// assigning them does not call OnPropertyChanged, unlike the frame flags below.
        /// </summary>
        public bool ShowNationalityList
        {
            get; set;
        }

        public bool ShowClassofUseList
        {
            get;set;
        }

        public bool ShowVehicleTypeList
        {
            get;set;
        }

        public bool ShowMakeYearList
        {
            get; set;
        }

        public bool ShowModelList
        {
            get; set;
        }

        public bool ShowColourList
        {
            get; set;
        }

        public bool ShowLeftMidRightSstack { get; set; }
        /// <summary>
        /// Plate-layout visibility flags. Each setter raises OnPropertyChanged, and the Show*Plate
        /// methods set them in fixed combinations.
        /// </summary>
        public bool ShowKuwaitiGrid
        {
            get { return this._showKuwaitiGrid; }
            set { _showKuwaitiGrid=value; OnPropertyChanged(); }
        }
        public bool ShowEmiratesGrid
        {
            get { return this._showEmiratesGrid; }
            set { _showEmiratesGrid=value; OnPropertyChanged(); }
        }
        public bool ShowMainRegistrationNumberFrame
        {
            get { return this._showMainRegistrationNumberFrame; }
            set { _showMainRegistrationNumberFrame=value; OnPropertyChanged(); }
        }
        public bool ShowCommonRegistrationNumberFrame
        {
            get { return this._showCommonRegistrationNumberFrame; }
            set { _showCommonRegistrationNumberFrame=value; OnPropertyChanged(); }
        }
        public bool ShowLeftCustomFrame
        {
            get { return this._showLeftCustomFrame; }
            set { _showLeftCustomFrame=value; OnPropertyChanged(); }
        }
        public bool ShowMidCustomFrame
        {
            get { return this._showMidCustomFrame; }
            set { _showMidCustomFrame=value; OnPropertyChanged(); }
        }
        public bool ShowRightCustomFrame
        {
            get { return this._showRightCustomFrame; }
            set { _showRightCustomFrame=value; OnPropertyChanged(); }
        }
        public bool IsTypeEnabled
        {
            get { return this._isTypeEnabled; }
            set { _isTypeEnabled=value; OnPropertyChanged(); }
        }
        public bool PageLoaded
        {
            get { return this._pageLoaded; }
            set { _pageLoaded=value; OnPropertyChanged(); }
        }
        public bool IsIdChanged
        {
            get { return this._isIdChanged; }
            set { _isIdChanged=value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Each rotation setter raises a notification. ExecuteIdChangedCommand resets the
        /// make-year, model and colour arrows to 0, and their selection handlers set them to 90.
        /// </summary>
        public int NationalityDownArrowRotation
        {
            get { return this._nationalityDownArrowRotation; }
            set { _nationalityDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int ClassofUseDownArrowRotation
        {
            get { return this._classofUseDownArrowRotation; }
            set { _classofUseDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int VehicleTypeDownArrowRotation
        {
            get { return this._vehicleTypeDownArrowRotation; }
            set { _vehicleTypeDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int YearofMakeDownArrowRotation
        {
            get { return this._yearofMakeDownArrowRotation; }
            set { _yearofMakeDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int MakeModelDownArrowRotation
        {
            get { return this._makeModelDownArrowRotation; }
            set { _makeModelDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int ColorDownArrowRotation
        {
            get { return this._colorDownArrowRotation; }
            set { _colorDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int MakeYearDownArrowRotation
        {
            get { return this._makeYearDownArrowRotation; }
            set { _makeYearDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int ModelDownArrowRotation
        {
            get { return this._modelDownArrowRotation; }
            set { _modelDownArrowRotation=value; OnPropertyChanged(); }
        }
        public int ColourDownArrowRotation
        {
            get { return this._colourDownArrowRotation; }
            set { _colourDownArrowRotation=value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Assigned by the constructor only when srlNo &gt; 0. ExecuteAddCarButtonClickedCommand
        /// uses it to choose between editing and adding.
        /// </summary>
        public long SrlNo
        {
            get { return this._srlNo; }
            set
            {
                _srlNo=value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Dropdown item sources. Each setter notifies, so assigning a new list object is
        /// announced, while editing the existing list in place is not.
        /// </summary>
        public List<DropDownListItem> ListVehNationality
        {
            get { return this._listVehNationality; }
            set { _listVehNationality=value; OnPropertyChanged(); }
        }
        public List<DropDownListItem> ListClassOfUse
        {
            get { return this._listClassOfUse; }
            set
            {
                _listClassOfUse = value; OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListVehType
        {
            get { return _listVehType; }
            set
            {
                _listVehType = value;
                OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListColor
        {
            get { return _listColor; }
            set
            {
                _listColor = value;
                OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListVehModel
        {
            get { return _listVehModel; }
            set
            {
                _listVehModel = value;
                OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListVehMakeYear
        {
            get { return _listVehMakeYear; }
            set
            {
                _listVehMakeYear = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Plate lists assigned at the end of a successful plate-reference request. They receive
        /// the response's own list objects after the current selections were merged into them.
        /// </summary>
        public List<DropDownListItem> ListVehPlate1
        {
            get { return _listVehPlate1; }
            set
            {
                _listVehPlate1 = value;
                OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListVehPlate2
        {
            get { return _listVehPlate2; }
            set
            {
                _listVehPlate2 = value;
                OnPropertyChanged();
            }
        }
        public List<DropDownListItem> ListVehPlate3
        {
            get { return _listVehPlate3; }
            set
            {
                _listVehPlate3 = value;
                OnPropertyChanged();
            }
        }
        private List<DropDownListItem> NewModelList
        {
            get { return _newModelList; }
            set
            {
                _newModelList = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Lower-case property over _mobtVehicle. RegNo and OwnerId write through to it.
        /// </summary>
        public MobtVehicle mobtVehicle
        {
            get { return this._mobtVehicle; }
            set { _mobtVehicle=value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Stores the value and also writes it to mobtVehicle.VehRegNo, but skips that second write
        /// while mobtVehicle is null, as it is right after the constructor's non-add branch.
        /// </summary>
        public string RegNo
        {
            get { return this._regNo; }
            set { _regNo=value; if (this.mobtVehicle!=null) this.mobtVehicle.VehRegNo=value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Same write-through as RegNo, into mobtVehicle.OwnerId. The plate-reference request posts
        /// the whole mobtVehicle, so the ID typed here is part of that body when mobtVehicle
        /// exists.
        /// </summary>
        public string OwnerId
        {
            get { return this._ownerId; }
            set { _ownerId=value; if (this.mobtVehicle!=null) this.mobtVehicle.OwnerId=value; OnPropertyChanged(); }
        }
        public string OwnerName
        {
            get { return this._ownerName; }
            set { _ownerName=value; OnPropertyChanged(); }
        }
        public string NationalityLbl
        {
            get { return this._nationalityLbl; }
            set { _nationalityLbl=value; OnPropertyChanged(); }
        }
        public string ClassOfUseLbl
        {
            get { return this._classOfUseLbl; }
            set { _classOfUseLbl=value; OnPropertyChanged(); }
        }
        public string VehicleTypeLbl
        {
            get { return this._vehicleTypeLbl; }
            set { _vehicleTypeLbl=value; OnPropertyChanged(); }
        }
        public string MakeYearLbl
        {
            get { return this._makeYearLbl; }
            set { _makeYearLbl=value; OnPropertyChanged(); }
        }
        public string ModelLbl
        {
            get { return this._modelLbl; }
            set { _modelLbl=value; OnPropertyChanged(); }
        }
        public string ColourLbl
        {
            get { return this._colourLbl; }
            set { _colourLbl=value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Display texts of the chosen values. The add-mode constructor starts them as empty
        /// strings, and ExecuteIdChangedCommand clears MakeYear, Model and Colour again.
        /// </summary>
        public string Nationality
        {
            get { return this._nationality; }
            set
            {
                _nationality = value;
                OnPropertyChanged();
            }
        }
        public string ClassOfUse
        {
            get { return this._classOfUse; }
            set { _classOfUse = value;OnPropertyChanged(); }
        }
        public string VehicleType
        {
            get { return this._vehicleType; }
            set { _vehicleType = value; OnPropertyChanged(); }
        }
        public string MakeYear
        {
            get { return this._makeYear; }
            set
            {
                _makeYear = value;
                OnPropertyChanged();
            }
        }
        public string Model
        {
            get { return this._model; }
            set { _model = value; OnPropertyChanged(); }
        }
        public string Make
        {
            get { return this._make; }
            set { _make = value; OnPropertyChanged(); }
        }
        public string Colour
        {
            get { return this._colour; }
            set { _colour = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Set to an empty string when a plate selection command fires with a non-null selection,
        /// and after each successful plate-reference refresh.
        /// </summary>
        public string SearchText
        {
            get { return this._searchText; }
            set { _searchText = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Selected items for the dropdowns. On save, their Value strings become the IDs in
        /// mobtVehicle.
        /// </summary>
        public DropDownListItem DdliSelVehNation
        {
            get { return this._ddliSelVehNation; }
            set { _ddliSelVehNation=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelVehColor
        {
            get { return this._ddliSelVehColor; }
            set { _ddliSelVehColor=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelVehModel
        {
            get { return this._ddliSelVehModel; }
            set { _ddliSelVehModel=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelVehType
        {
            get { return this._ddliSelVehType; }
            set { _ddliSelVehType=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelClassOfUse
        {
            get { return this._ddliSelClassOfUse; }
            set { _ddliSelClassOfUse=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelMakeYear
        {
            get { return this._ddliSelMakeYear; }
            set { _ddliSelMakeYear = value; OnPropertyChanged(); }
        }

        public DropDownListItem DdliSelPlate1
        {
            get { return this._ddliSelPlate1; }
            set { _ddliSelPlate1=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate10
        {
            get { return this._ddliSelPlate10; }
            set { _ddliSelPlate10=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate11
        {
            get { return this._ddliSelPlate11; }
            set { _ddliSelPlate11=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate12
        {
            get { return this._ddliSelPlate12; }
            set { _ddliSelPlate12=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate2
        {
            get { return this._ddliSelPlate2; }
            set { _ddliSelPlate2=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate21
        {
            get { return this._ddliSelPlate21; }
            set { _ddliSelPlate21=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate22
        {
            get { return this._ddliSelPlate22; }
            set { _ddliSelPlate22=value; OnPropertyChanged(); }
        }
        public DropDownListItem DdliSelPlate3
        {
            get { return this._ddliSelPlate3; }
            set { _ddliSelPlate3=value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Set true after a successful save, before the toast and the page pop.
        /// </summary>
        public bool GotoVehicleList
        {
            get { return this._gotoVehicleList; }
            set { _gotoVehicleList=value; OnPropertyChanged(); }
        }
        public string UploadLbl
        {
            get { return this._uploadLbl; }
            set { _uploadLbl=value; OnPropertyChanged(); }
        }
        public Color UploadBtnBackgroundColor
        {
            get { return this._uploadBtnBackgroundColor; }
            set { _uploadBtnBackgroundColor=value; OnPropertyChanged(); }
        }
        public Color UploadBtnTextColor
        {
            get { return this._uploadBtnTextColor; }
            set { _uploadBtnTextColor=value; OnPropertyChanged(); }
        }
        public Color UploadBtnBorderColor
        {
            get { return this._uploadBtnBorderColor; }
            set { _uploadBtnBorderColor=value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Backs VehicleList. The property setter does not notify, so replacing the collection
        /// object is not announced. Adding or removing items is still announced by the
        /// ObservableCollection itself.
        /// </summary>
        private ObservableCollection<ComboboxItem> vehicleList;

        public ObservableCollection<ComboboxItem> VehicleList { get => vehicleList; set => vehicleList=value; }
        #endregion


        /// <summary>
        /// Builds the view model in one of two modes. If pageType equals PageTypes.AddVehicle, the
        /// form is enabled and gets a fresh mobtVehicle whose lookup IDs are all "-1", the same
        /// marker save uses for "not chosen". Any other pageType leaves mobtVehicle unset and type
        /// editing disabled. When srlNo &gt; 0 it also records srlNo and uses the accented upload
        /// button style. Both paths then create every command and seed VehicleList with one
        /// placeholder item.
        /// </summary>
        public VehicleViewModel(string pageType, long srlNo)
        {
            if (pageType==PageTypes.AddVehicle)
            {
                IsTypeEnabled=true;
                this.ShowNationalityList = this.ShowColourList = this.ShowMakeYearList = this.ShowModelList =
                                           this.ShowVehicleTypeList = this.ShowClassofUseList = false;

                // IDs start at "-1", so an untouched form carries the "not chosen" marker for
                // every lookup.
                mobtVehicle=new MobtVehicle();
                mobtVehicle.NationalityId="-1";
                mobtVehicle.ColourId="-1";
                mobtVehicle.MaidYearId="-1";
                mobtVehicle.ModelId="-1";
                mobtVehicle.VehTypeId="-1";
                mobtVehicle.ClassOfUseId="-1";
                this.Nationality="";
                this.ClassOfUse="";
                this.VehicleType="";
                this.MakeYear="";
                this.Model="";
                this.Colour="";

                // Chained assignment: all eight rotation properties get 0, and each raises its own
                // notification.
                this.NationalityDownArrowRotation=this.ClassofUseDownArrowRotation=this.VehicleTypeDownArrowRotation=this.MakeModelDownArrowRotation=this.ColorDownArrowRotation=this.MakeYearDownArrowRotation=this.ModelDownArrowRotation=this.ColourDownArrowRotation=0;

                this.UploadLbl="Upload"; this.UploadBtnTextColor=Color.Black;
                this.UploadBtnBackgroundColor=Color.White;
                this.UploadBtnBorderColor=Color.Transparent;
            }
            else
            {
                this.ShowNationalityList = this.ShowColourList = this.ShowMakeYearList = this.ShowModelList =
                      this.ShowVehicleTypeList = this.ShowClassofUseList = false;

                // When srlNo <= 0, SrlNo stays 0 and PageLoaded stays false.
                if (srlNo>0)
                {
                    this.SrlNo=srlNo;
                    PageLoaded=true;

                    // Accented upload style, used only for an existing vehicle.
                    this.UploadLbl="Upload/Change Documents"; this.UploadBtnTextColor=Color.FromHex("#A8042A");
                    this.UploadBtnBackgroundColor=Color.FromHex("#fffadb");
                    this.UploadBtnBorderColor=Color.FromHex("#A8042A");

                }
                else
                {
                    this.UploadLbl="Upload"; this.UploadBtnTextColor=Color.Black;
                    this.UploadBtnBackgroundColor=Color.White;
                    this.UploadBtnBorderColor=Color.Transparent;
                }

                IsTypeEnabled=false;
            }
            // Each lambda casts its parameter. The DropDownListItem handlers accept a
            // DropDownListItem or null, and a parameter of any other type throws
            // InvalidCastException inside the command. CountrySelectedCommand and the tap commands
            // ignore their parameter.
            this.CountrySelectedCommand=new Command((item) => { ExecuteCountrySelectedCommand(); });
            this.Plate1SelectedCommand=new Command((item) => {  ExecutePlate1SelectedCommand((DropDownListItem)item); });
            this.Plate2SelectedCommand=new Command((item) => {  ExecutePlate2SelectedCommand((DropDownListItem)item); });
            this.Plate3SelectedCommand=new Command((item) => {  ExecutePlate3SelectedCommand((DropDownListItem)item); });

            this.Plate10SelectedCommand=new Command((item) => {  ExecutePlate10SelectedCommand((DropDownListItem)item); });
            this.Plate12SelectedCommand=new Command((item) => {  ExecutePlate12SelectedCommand((DropDownListItem)item); });
            this.Plate22SelectedCommand=new Command((item) => {  ExecutePlate22SelectedCommand((DropDownListItem)item); });


            this.ViewClassofUseTapCommand=new Command((item) => { ExecuteViewClassofUseTapCommand(); });
            this.ViewVehicleTypeTapCommand=new Command((item) => { ExecuteViewVehicleTypeTapCommand(); });
         
            this.ClassofUseSelectedCommand=new Command((item) => {  ExecuteClassofUseSelectedCommand((DropDownListItem)item); });
            this.VehicleTypeSelectedCommand=new Command((item) => { ExecuteVehicleTypeSelectedCommand((DropDownListItem)item); });

            // ID editing is handled in two steps. Every change resets the dependent fields and
            // sets IsIdChanged, and only the unfocus sends the network request.
            this.IdChangedCommand=new Command((item) => { ExecuteIdChangedCommand(); });
            this.IdUnfocusedCommand=new Command((item) => { ExecuteIdUnfocusedCommand(); });

            // Parameterless commands, so the view can invoke them without a CommandParameter.
            this.UploadClickedCommand=new Command(() => { ExecuteUploadClickedCommand(); });
            this.SaveClickedCommand=new Command(() => { ExecuteSaveClickedCommand(); });

            this.ViewNationalityTapCommand=new Command((item) => { ExecuteViewNationalityTapCommand(); });
            this.NationalitySelectedCommand=new Command((item) => { ExecuteNationalitySelectedCommand((DropDownListItem)item);});
            this.ViewMakeYearTapCommand=new Command((item) => { ExecuteViewMakeYearTapCommand();});
            this.MakeYearSelectedCommand=new Command((item) => { ExecuteMakeYearSelectedCommand((DropDownListItem)item);});
            this.ViewModelTapCommand=new Command((item) => { ExecuteViewModelTapCommand();});
            this.ModelSelectedCommand=new Command((item) => { ExecuteModelSelectedCommand((DropDownListItem)item);});
            this.ViewColourTapCommand=new Command((item) => { ExecuteViewColourTapCommand();});
            this.ColourSelectedCommand=new Command((item) => { ExecuteColourSelectedCommand((DropDownListItem)item);});
            // The vehicle list commands receive the vehicle's serial number as a string parameter,
            // which ExecuteViewCarTappedCommand converts to long.
            this.ViewCarTappedCommand=new Command((item) => { ExecuteViewCarTappedCommand((string)item); });
            this.AddCarButtonClickedCommand=new Command(() => { ExecuteAddCarButtonClickedCommand(); });
            this.DeleteVehicleCommand=new Command((item) => { ExecuteDeleteVehicleCommand((string)item); });
            // Seeded with a single placeholder item whose Text is AppResources.AddonePlease and
            // whose Value is built from Guid.Empty.
            this.VehicleList=new ObservableCollection<ComboboxItem>
			{
				new ComboboxItem { Text = AppResources.AddonePlease, Value = Guid.Empty.ToString()},
			};
        }
        #region Commands
        /// <summary>
        /// Most command setters are private and some are public. All 26 commands are assigned
        /// exactly once, in the constructor.
        /// </summary>
        public ICommand CountrySelectedCommand { get; private set; }
        public ICommand Plate1SelectedCommand { get; private set; }
        public ICommand Plate2SelectedCommand { get; private set; }
        public ICommand Plate3SelectedCommand { get; private set; }

        public ICommand Plate10SelectedCommand { get; private set; }
        public ICommand Plate12SelectedCommand { get; private set; }
        public ICommand Plate22SelectedCommand { get; private set; }

        public ICommand ViewClassofUseTapCommand { get; private set; }
        public ICommand ViewVehicleTypeTapCommand { get; private set; }
        
        public ICommand ClassofUseSelectedCommand { get; private set; }
        public ICommand VehicleTypeSelectedCommand { get; private set; }
        public ICommand IdChangedCommand { get; private set; }
        public ICommand IdUnfocusedCommand { get; private set; }
        public ICommand UploadClickedCommand { get; set; }
        public ICommand SaveClickedCommand { get; set; }
        public ICommand ViewNationalityTapCommand { get; set; }
        public ICommand NationalitySelectedCommand { get; set; }
        public ICommand ViewMakeYearTapCommand { get; set; }
        public ICommand MakeYearSelectedCommand { get; set; }
        public ICommand ViewModelTapCommand { get; set; }
        public ICommand ModelSelectedCommand { get; set; }
        public ICommand ViewColourTapCommand { get; set; }
        public ICommand ColourSelectedCommand { get; set; }
        public ICommand ViewCarTappedCommand { get;  private set; }
        public ICommand AddCarButtonClickedCommand { get; private set; }
        public ICommand DeleteVehicleCommand { get; private set; }
        #endregion
        #region Command-BackingMethods
        /// <summary>
        /// Opens the EnterVehicle2 popup. Because the method is async void, the command returns
        /// before the popup push completes.
        /// </summary>
        async void ExecuteCountrySelectedCommand()
        {
            var popSearch = new EnterVehicle2();
            await PopupNavigation.Instance.PushAsync(popSearch);
        }
        /// <summary>
        /// Plate selection handlers. Each ignores its item parameter and clears SearchText when the
        /// selection for its own segment is non-null. They contain no await, so they run
        /// synchronously even though they are marked async.
        /// </summary>
        async void ExecutePlate1SelectedCommand( DropDownListItem item)
        {
            if (this.DdliSelPlate1!=null)
            {
                this.SearchText="";
            }
        }
        async void ExecutePlate2SelectedCommand(DropDownListItem item)
        {
            if (this.DdliSelPlate2!=null)
            {
                this.SearchText="";
            }
        }
        async void ExecutePlate3SelectedCommand(DropDownListItem item)
        {
            if (this.DdliSelPlate3!=null)
            {
                this.SearchText="";
            }
        }
        /// <summary>
        /// Same rule for segment 10, and below for segments 12 and 22.
        /// </summary>
        async void ExecutePlate10SelectedCommand(DropDownListItem item)
        {
            if (this.DdliSelPlate10!=null)
            {
                this.SearchText="";
            }
        }

        async void ExecutePlate12SelectedCommand(DropDownListItem item)
        {
            if (this.DdliSelPlate12!=null)
            {
                this.SearchText="";
            }
        }
        async void ExecutePlate22SelectedCommand(DropDownListItem item)
        {
            if (this.DdliSelPlate22!=null)
            {
                this.SearchText="";
            }
        }

        /// <summary>
        /// Opens the EnterVehicle7 popup with the fixed text "vehicle" and the picked item's Desc.
        /// A non-null item whose Value is null is ignored and no popup opens. A null item still
        /// opens the popup, with an empty description.
        /// </summary>
        async void ExecuteClassofUseSelectedCommand(DropDownListItem item)
        {
                try
                {
                    if (item!=null)
                    {
                        if (item.Value==null)
                        {
                            return;
                        }
                    }

                    var popSearch = new EnterVehicle7("vehicle", item?.Desc ?? "");
                    // Subscribed before the popup is pushed, so PopupSearchOnClassOfUseSelected is
                    // attached by the time the popup can raise OnSourceSelected.
                    popSearch.OnSourceSelected+=PopupSearchOnClassOfUseSelected;
                    await PopupNavigation.Instance.PushAsync(popSearch);
                }
                catch (Exception)
                {
                    throw;
                }
        }
        /// <summary>
        /// Only closes the vehicle type list. The item parameter is not used.
        /// </summary>
        void ExecuteVehicleTypeSelectedCommand(DropDownListItem item)
        {
            ShowVehicleTypeList=false;
        }
        /// <summary>
        /// Tap handlers flip the matching list's visibility flag.
        /// </summary>
        void ExecuteViewClassofUseTapCommand()
        {
            ShowClassofUseList = !ShowClassofUseList;
        }
        void ExecuteViewVehicleTypeTapCommand()
        {
            ShowVehicleTypeList = !ShowVehicleTypeList;
        }
        /// <summary>
        /// Runs on every ID edit. It closes all six lists, clears the make-year and model lists,
        /// clears the make-year, model and colour texts and resets their arrows. It then sets
        /// IsIdChanged so the next unfocus or nationality pick fetches plate references again. The
        /// colour list itself is kept.
        /// </summary>
        void ExecuteIdChangedCommand()
        {
            this.ShowNationalityList = this.ShowColourList = this.ShowMakeYearList = this.ShowModelList = this.ShowVehicleTypeList = this.ShowClassofUseList = false;
            this.ListVehMakeYear=null;
            this.MakeYear="";
            this.MakeYearDownArrowRotation=0;
            this.ShowMakeYearList=false;

            this.ListVehModel=null;
            this.Model="";
            this.ModelDownArrowRotation=0;
            this.ShowModelList=false;

            this.Colour="";
            this.ColourDownArrowRotation=0;
            this.ShowColourList=false;

            this.IsIdChanged=true;
        }
        /// <summary>
        /// Fetches plate options again after the ID changed. It posts mobtVehicle to the
        /// plate-reference endpoint with AppHelper.token and reads an
        /// ApiResponse&lt;VehiclePlate&gt;. On success each PlateRef list is merged with the
        /// current selection and published. A null, empty or unparsable body, a null response
        /// object, or any exception shows LoadingMessage16. An unsuccessful response or a null
        /// Result shows nothing.
        /// </summary>
        async void ExecuteIdUnfocusedCommand()
        {
            if (this.IsIdChanged)
            {
                // This is a using declaration, so the dialog is disposed when the enclosing if
                // block ends, after the finally below. The braces that follow are a plain block,
                // not the using statement's body.
                using var progress = UserDialogs.Instance.Loading(AppResources.LoadingMessage4, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                {
                    try
                    {
                        // ShowAppLoading and HideAppLoading bracket the request, and
                        // HideAppLoading runs in finally on every path.
                        ShowAppLoading();
                        // The whole mobtVehicle is the request body, so OwnerId, VehRegNo and
                        // whatever lookup IDs it holds at that moment are sent.
                        HttpResponseMessage resultMsg = await Helper.PostWithAuthorizationAsync(this.mobtVehicle, Constants.GetPlateReferenceAPIUrlBase+Constants.GetPlateReferenceAPIUrlBaseExtension, AppHelper.token);
                        string result=await resultMsg.Content.ReadAsStringAsync();

                        if (result!=null)
                        {
                            if (result!="")
                            {
                                // Json.NET returns null for a body that is the literal null, and
                                // the check below turns that into LoadingMessage16. Malformed JSON
                                // throws into the catch instead.
                                ApiResponse<VehiclePlate> apiResponse=JsonConvert.DeserializeObject<ApiResponse<VehiclePlate>>(result);

                                if (apiResponse!=null)
                                {
                                    if (apiResponse.IsSuccessful)
                                    {
                                        if (apiResponse.Result!=null)
                                        {
                                            // These locals are reassigned below to the response's
                                            // own lists. List is a reference type, so the removals
                                            // and insertions that follow edit
                                            // apiResponse.Result.PlateRefN itself, and those same
                                            // objects are published at the end. A local keeps its
                                            // empty new list only when its PlateRef is null, and
                                            // that empty list is never published.
                                            List<DropDownListItem> ddliPlate1=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate2=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate3=new List<DropDownListItem>();

                                            List<DropDownListItem> ddliPlate10=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate12=new List<DropDownListItem>();

                                            List<DropDownListItem> ddliPlate21=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate22=new List<DropDownListItem>();



                                            if (apiResponse.Result.PlateRef1!=null)
                                            {
                                                ddliPlate1=apiResponse.Result.PlateRef1;

                                                if (this.DdliSelPlate1!=null)
                                                {
                                                    // The item whose Value equals the selected Value
                                                    // is taken as the match. The match is removed and
                                                    // the current selection is put at index 0, so the
                                                    // kept choice shows once and first after the list is
                                                    // replaced.
                                                    int presentItemIndex = ddliPlate1.FindIndex(f => f.Value == this.DdliSelPlate1.Value);
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate1.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate1.Insert(0, this.DdliSelPlate1);
                                                    // Reads the item just inserted, so the selection
                                                    // keeps the same object while the view sees it at
                                                    // index 0 of the published list.
                                                    this.DdliSelPlate1=ddliPlate1[0];
                                                }
                                                else
                                                {
                                                    // On iOS, when nothing is selected yet, the first
                                                    // option is selected automatically. An empty
                                                    // PlateRef1 makes the [0] access throw
                                                    // ArgumentOutOfRangeException, which the catch
                                                    // reports as LoadingMessage16.
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate1=ddliPlate1[0];
                                                    }
                                                }

                                                // Cross-filter: the option matching the segment-10
                                                // selection is removed from the segment-1 options,
                                                // so the value already chosen for segment 10 is not
                                                // offered again here.
                                                if (this.DdliSelPlate10!=null)
                                                {
                                                    // Unlike the equality test above, this uses string
                                                    // Contains. The first item whose Value contains the
                                                    // selected Value as a substring is removed. For
                                                    // example, with selected Value "A" and options "BA",
                                                    // "A", the item at index 0 ("BA") is removed. An
                                                    // option with a null Value makes Contains throw into
                                                    // the catch.
                                                    int presentItemIndex = ddliPlate1.FindIndex(f => f.Value.Contains(this.DdliSelPlate10.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate1.RemoveAt(presentItemIndex);
                                                    }

                                                }

                                            }
                                            // Same merge for the PlateRef2 list, matched by
                                            // substring. The list is then filtered against the
                                            // segment-21 and segment-11 selections.
                                            if (apiResponse.Result.PlateRef2!=null)
                                            {
                                                ddliPlate2=apiResponse.Result.PlateRef2;

                                                if (this.DdliSelPlate2!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate2.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }
                                                    // The insert runs even when no match was found, so a
                                                    // selection the server no longer lists is put back
                                                    // at index 0 and stays selectable.
                                                    ddliPlate2.Insert(0, this.DdliSelPlate2);
                                                    this.DdliSelPlate2=ddliPlate2[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate2=ddliPlate2[0];
                                                    }
                                                }

                                                if (this.DdliSelPlate21!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate21.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }

                                                // Plate11 appears only in these filters. The first
                                                // item whose Value contains its Value is dropped
                                                // from the PlateRef2 list.
                                                if (this.DdliSelPlate11!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate11.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }

                                                }

                                            }
                                            // PlateRef3 has no cross-filter. Only the current
                                            // selection is moved to the top.
                                            if (apiResponse.Result.PlateRef3!=null)
                                            {
                                                ddliPlate3=apiResponse.Result.PlateRef3;

                                                if (this.DdliSelPlate3!=null)
                                                {
                                                    int presentItemIndex = ddliPlate3.FindIndex(f => f.Value.Contains(this.DdliSelPlate3.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate3.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate3.Insert(0, this.DdliSelPlate3);
                                                    this.DdliSelPlate3=ddliPlate3[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate3=ddliPlate3[0];
                                                    }
                                                }
                                            }


                                            // PlateRef10 merge. Then the option matching the
                                            // segment-1 selection is removed, mirroring the
                                            // segment-10 filter applied to the PlateRef1 list
                                            // above.
                                            if (apiResponse.Result.PlateRef10!=null)
                                            {
                                                ddliPlate10=apiResponse.Result.PlateRef10;

                                                if (this.DdliSelPlate10!=null)
                                                {
                                                    int presentItemIndex = ddliPlate10.FindIndex(f => f.Value.Contains(this.DdliSelPlate10.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate10.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate10.Insert(0, this.DdliSelPlate10);
                                                    this.DdliSelPlate10=ddliPlate10[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate10=ddliPlate10[0];
                                                    }
                                                }


                                                if (this.DdliSelPlate1!=null)
                                                {
                                                    int presentItemIndex = ddliPlate10.FindIndex(f => f.Value.Contains(this.DdliSelPlate1.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate10.RemoveAt(presentItemIndex);
                                                    }

                                                }
                                            }
                                            // PlateRef12 merge only. No property is assigned from
                                            // this list at the end of the method, so its result
                                            // reaches the view model only through DdliSelPlate12.
                                            if (apiResponse.Result.PlateRef12!=null)
                                            {
                                                ddliPlate12=apiResponse.Result.PlateRef12;

                                                if (this.DdliSelPlate12!=null)
                                                {
                                                    int presentItemIndex = ddliPlate12.FindIndex(f => f.Value.Contains(this.DdliSelPlate12.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate12.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate12.Insert(0, this.DdliSelPlate12);
                                                    this.DdliSelPlate12=ddliPlate12[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate12=ddliPlate12[0];
                                                    }
                                                }

                                            }
                                            // The response's PlateRef20 feeds the segment whose
                                            // selection is DdliSelPlate21. The list is then
                                            // filtered against the segment-2 selection.
                                            if (apiResponse.Result.PlateRef20!=null)
                                            {
                                                ddliPlate21=apiResponse.Result.PlateRef20;

                                                if (this.DdliSelPlate21!=null)
                                                {
                                                    int presentItemIndex = ddliPlate21.FindIndex(f => f.Value.Contains(this.DdliSelPlate21.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate21.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate21.Insert(0, this.DdliSelPlate21);
                                                    this.DdliSelPlate21=ddliPlate21[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate21=ddliPlate21[0];
                                                    }
                                                }

                                                if (this.DdliSelPlate2!=null)
                                                {
                                                    int presentItemIndex = ddliPlate21.FindIndex(f => f.Value.Contains(this.DdliSelPlate2.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate21.RemoveAt(presentItemIndex);
                                                    }

                                                }



                                            }
                                            // PlateRef22 merge. Like PlateRef12, this list is not
                                            // assigned to a property here.
                                            if (apiResponse.Result.PlateRef22!=null)
                                            {
                                                ddliPlate22=apiResponse.Result.PlateRef22;

                                                if (this.DdliSelPlate22!=null)
                                                {
                                                    int presentItemIndex = ddliPlate22.FindIndex(f => f.Value.Contains(this.DdliSelPlate22.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate22.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate22.Insert(0, this.DdliSelPlate22);
                                                    this.DdliSelPlate22=ddliPlate22[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform==Device.iOS)
                                                    {
                                                        this.DdliSelPlate22=ddliPlate22[0];
                                                    }
                                                }
                                            }

                                            // Each new empty list is replaced on the following
                                            // line, and the final value is the response list
                                            // edited above. ListVehPlate10 and ListVehPlate21 are
                                            // assigned straight from the response. Each assignment
                                            // raises a change notification.
                                            ListVehPlate1=new List<DropDownListItem>();
                                            ListVehPlate1= apiResponse.Result.PlateRef1;

                                            ListVehPlate2=new List<DropDownListItem>();
                                            ListVehPlate2= apiResponse.Result.PlateRef2;

                                            ListVehPlate3=new List<DropDownListItem>();
                                            ListVehPlate3=apiResponse.Result.PlateRef3;
                                            ListVehPlate10=apiResponse.Result.PlateRef10;
                                            ListVehPlate21=apiResponse.Result.PlateRef20;

                                            // Clears any search text once the new lists are in
                                            // place.
                                            this.SearchText="";
                                        }

                                    }
                                }
                                else
                                {
                                    // Reached when the body deserialises to null.
                                    ShowAppMsg(AppResources.LoadingMessage16);
                                }
                            }
                            else
                            {
                                ShowAppMsg(AppResources.LoadingMessage16);
                            }
                        }
                        else
                        {
                            ShowAppMsg(AppResources.LoadingMessage16);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception ends here with the same message, including network
                        // failure, JSON errors, and the index or null errors noted above. The
                        // exception's own text is not shown.
                        ShowAppMsg(AppResources.LoadingMessage16);
                    }
                    finally
                    {
                        HideAppLoading();
                    }
                }
            }
        }
        /// <summary>
        /// Asks for camera permission through Helper.CheckAndGrantAccessPermission before opening
        /// the EnterVehicle6 popup. If permission is refused, nothing else happens. The choice made
        /// in the popup comes back through PopupSearchOnVehicleImageSelected.
        /// </summary>
        async void ExecuteUploadClickedCommand()
        {
            bool permission = await Helper.CheckAndGrantAccessPermission(Permission.Camera);
            if (permission)
            {
                var popSearch = new EnterVehicle6();
                popSearch.OnSourceSelected+=PopupSearchOnVehicleImageSelected;
                await PopupNavigation.Instance.PushAsync(popSearch);                
            }
        }
        /// <summary>
        /// Save flow. It checks camera and photo support, copies the selections into mobtVehicle
        /// and validates the required IDs. It then posts to the add/update endpoint and lets the
        /// user pick a photo to upload for the returned serial number. Finally it reloads the list
        /// and pops the page.
        /// </summary>
        async void ExecuteSaveClickedCommand()
        {
                string errMsg = "";

                // The camera test gates the whole save, not only the photo step. A device without
                // an available camera or photo support gets LoadingMessage19, and nothing is
                // posted.
                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {



                    // Each ID is the trimmed Value of its selection, or "-1" when the selection is
                    // null, so "-1" means "not chosen" in the checks below. Segment 21's selection
                    // is stored as PlateRef20. These writes happen before validation, so
                    // mobtVehicle keeps them even when the save is refused.
                    this.mobtVehicle.NationalityId = this.DdliSelVehNation?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef1 = this.DdliSelPlate1?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef2 = this.DdliSelPlate2?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef3 = this.DdliSelPlate3?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef10 = this.DdliSelPlate10?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef12 = this.DdliSelPlate12?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef20 = this.DdliSelPlate21?.Value.Trim() ?? "-1";
                    this.mobtVehicle.PlateRef22 = this.DdliSelPlate22?.Value.Trim() ?? "-1";
                    this.mobtVehicle.ClassOfUseId = this.DdliSelClassOfUse?.Value.Trim() ?? "-1";
                    this.mobtVehicle.VehTypeId = this.DdliSelVehType?.Value.Trim() ?? "-1";
                    this.mobtVehicle.MaidYearId = this.DdliSelMakeYear?.Value.Trim() ?? "-1";
                    this.mobtVehicle.ModelId = this.DdliSelVehModel?.Value.Trim() ?? "-1";
                    this.mobtVehicle.ColourId = this.DdliSelVehColor?.Value.Trim() ?? "-1";

                    // Each missing required field appends " -" plus its label to errMsg. PlateRef1
                    // uses PlateCharacter. PlateRef2, PlateRef10 and PlateRef20 all use
                    // PlateNumber, so that label can appear up to three times. PlateRef3,
                    // PlateRef12 and PlateRef22 are optional.
                    if (this.mobtVehicle.PlateRef1=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.PlateCharacter;
                    }
                    if (this.mobtVehicle.PlateRef1.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef1.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef1=this.mobtVehicle.PlateRef1.Remove(0, 1);
                        }
                    }

                    if (this.mobtVehicle.PlateRef2=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.PlateNumber;
                    }
                    if (this.mobtVehicle.PlateRef2.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef2.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef2=this.mobtVehicle.PlateRef2.Remove(0, 1);
                        }
                    }


                    if (this.mobtVehicle.PlateRef3.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef3.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef3=this.mobtVehicle.PlateRef3.Remove(0, 1);
                        }
                    }

                    if (this.mobtVehicle.PlateRef10=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.PlateNumber;
                    }
                    if (this.mobtVehicle.PlateRef10.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef10.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef10=this.mobtVehicle.PlateRef10.Remove(0, 1);
                        }
                    }


                    if (this.mobtVehicle.PlateRef12.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef12.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef12=this.mobtVehicle.PlateRef12.Remove(0, 1);
                        }
                    }

                    if (this.mobtVehicle.PlateRef20=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.PlateNumber;
                    }
                    if (this.mobtVehicle.PlateRef20.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef20.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef20=this.mobtVehicle.PlateRef20.Remove(0, 1);
                        }
                    }


                    if (this.mobtVehicle.PlateRef22.Length>1)
                    {
                        if (this.mobtVehicle.PlateRef22.Substring(0, 1)=="-1")
                        {
                            this.mobtVehicle.PlateRef22=this.mobtVehicle.PlateRef22.Remove(0, 1);
                        }
                    }

                    // Lookup fields are required too. The order of these checks sets the order of
                    // the labels in the alert.
                    if (this.mobtVehicle.ClassOfUseId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.Classofuse;
                    }
                    if (this.mobtVehicle.VehTypeId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.VehicleTyp;
                    }
                    if (this.mobtVehicle.MaidYearId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.MakeYear;
                    }
                    if (this.mobtVehicle.ModelId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.MakeModel;
                    }
                    if (this.mobtVehicle.ColourId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.Colour;
                    }

                    // Example: if only Colour and Nationality are "-1", errMsg ends as " -" +
                    // Colour text + " -" + Nationality text, using the resource strings.
                    if (this.mobtVehicle.NationalityId=="-1")
                    {
                        errMsg=errMsg+" -"+AppResources.Nationality;
                    }

                    // An empty errMsg means every required ID was chosen. Otherwise the else
                    // branch shows the alert and posts nothing.
                    if (errMsg=="")
                    {

                    // Disposed when this if block ends, after the inner loading dialogs and the
                    // finally below.
                    using var progress = UserDialogs.Instance.Loading(AppResources.LoadingMessage8, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                    {
                        try
                        {
                            ShowAppLoading();
                            // Same authorised POST helper as the plate lookup, with mobtVehicle as
                            // the body.
                            HttpResponseMessage resultMsg = await Helper.PostWithAuthorizationAsync(this.mobtVehicle, Constants.AddUpdateVehicleAPIUrlBase+Constants.AddUpdateVehicleAPIUrlBaseExtension, AppHelper.token);
                           string result=await resultMsg.Content.ReadAsStringAsync();

                            if (result!=null)
                            {
                                if (result!="")
                                {
                                    // The result pairs a long with a string. An Item1 above 0 is
                                    // used as the saved vehicle's serial number for the upload. An
                                    // empty Item2 is treated as success, and any other Item2 is
                                    // shown as a message.
                                    ApiResponse<Tuple<long, string>> apiResponse=JsonConvert.DeserializeObject<ApiResponse<Tuple<long, string>>>(result);

                                    if (apiResponse!=null)
                                    {
                                        if (apiResponse.IsSuccessful)
                                        {
                                            // A null Result makes the Item1 access below throw,
                                            // and the outer catch then shows LoadingMessage17.
                                            Tuple<long, string> item = apiResponse.Result;


                                            if (item.Item1>0)
                                            {
                                                // The photo comes from the device library through
                                                // PickPhotoAsync. A cancelled pick returns null, and
                                                // the save then finishes without an upload.
                                                Plugin.Media.Abstractions.MediaFile file = await CrossMedia.Current.PickPhotoAsync();

                                                if (file!=null)
                                                {
                                                    using var loading = UserDialogs.Instance.Loading(AppResources.LoadingMessage9, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                                                    {
                                                        try
                                                        {
                                                            ShowAppLoading();
                                                            // The upload uses the serial number the server just
                                                            // returned, so it runs only after the add/update
                                                            // call succeeded.
                                                            await UploadVehicleFile(file, item.Item1);
                                                            using var reloading = UserDialogs.Instance.Loading(AppResources.LoadingMessage10, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                                                            {
                                                                // The list is reloaded before GotoVehicleList is set
                                                                // and before any navigation.
                                                                await LoadVehicleList();

                                                                this.GotoVehicleList=true;
                                                                string message = item.Item2;
                                                                // An empty Item2 is the success path: a toast is
                                                                // sent through MessagingCenter under
                                                                // Constants.AppTostMessageNotification and the
                                                                // current page is popped after a wait. Any other
                                                                // text is shown and the page stays open.
                                                                if (message=="")
                                                                {
                                                                    MessagingCenter.Send(Acr.UserDialogs.UserDialogs.Instance, Constants.AppTostMessageNotification, AppResources.OnChangeMsg);
                                                                    // Waits 3500 ms between sending the toast and
                                                                    // PopAsync.
                                                                    await Task.Delay(3500);

                                                                    await Application.Current.MainPage.Navigation.PopAsync();
                                                                }
                                                                else
                                                                {
                                                                    ShowAppMsg(message);
                                                                }
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            // Upload or reload failures show the exception's own
                                                            // message here. HideAppLoading then runs in both
                                                            // this finally and the outer one.
                                                            ShowAppMsg(ex.Message);
                                                        }
                                                        finally
                                                        {
                                                            HideAppLoading();
                                                        }
                                                    }

                                                }
                                                else
                                                {
                                                    // No photo was picked: same reload, flag and message
                                                    // handling as above, without the upload.
                                                    await LoadVehicleList();

                                                    this.GotoVehicleList=true; 

                                                    string message = item.Item2;
                                                    if (message=="")
                                                    {
                                                        MessagingCenter.Send(Acr.UserDialogs.UserDialogs.Instance, Constants.AppTostMessageNotification, AppResources.OnChangeMsg);
                                                        await Task.Delay(3500);

                                                        await Application.Current.MainPage.Navigation.PopAsync();
                                                    }
                                                    else
                                                    {
                                                        ShowAppMsg(message);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Item1 <= 0: shows the server's Item2 text if it is
                                                // non-null, otherwise LoadingMessage17.
                                                if (item.Item2!=null)
                                                {
                                                    ShowAppMsg(item.Item2);
                                                }
                                                else
                                                {
                                                    ShowAppMsg(AppResources.LoadingMessage17);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Unsuccessful response. A null Error makes this line
                                            // throw into the outer catch, which shows
                                            // LoadingMessage17. An empty message also falls back
                                            // to LoadingMessage17.
                                            string errorMsg = apiResponse.Error.Message;
                                            if (errorMsg!="")
                                            {
                                                ShowAppMsg(errorMsg);
                                            }
                                            else
                                            {
                                                ShowAppMsg(AppResources.LoadingMessage17);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ShowAppMsg(AppResources.LoadingMessage17);
                                    }
                                }
                                else
                                {
                                    ShowAppMsg(AppResources.LoadingMessage17);
                                }
                            }
                            else
                            {
                                ShowAppMsg(AppResources.LoadingMessage17);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception in the request or parsing ends with LoadingMessage17.
                            // The exception text is not shown.
                            ShowAppMsg(AppResources.LoadingMessage17);
                        }
                        finally
                        {
                            HideAppLoading();
                        }
                    }
                }
                else
                {
                    // The delay comes from the AppResources.CommunicationChannelTiming string,
                    // parsed as a JSON integer and used as milliseconds. For example, the text
                    // "500" gives a 500 ms wait. Non-numeric text throws from this line.
                    await Task.Delay(JsonConvert.DeserializeObject<int>(AppResources.CommunicationChannelTiming));
                    // The alert text is VehicleMandatory, a space, then the collected " -label"
                    // entries.
                    await Application.Current.MainPage.DisplayAlert("", AppResources.VehicleMandatory+" "+errMsg, AppResources.OK);
                }
                }
                else
                {
                    // Dismisses any UserDialogs loading dialog before showing LoadingMessage19.
                    UserDialogs.Instance.HideLoading();
                    ShowAppMsg(AppResources.LoadingMessage19);
                }
        }
        void ExecuteViewNationalityTapCommand()
        {
            ShowNationalityList=!ShowNationalityList;
        }
        /// <summary>
        /// Closes the nationality list and resets its arrow. Then, only if IsIdChanged, it runs the
        /// same plate-reference request and merge as ExecuteIdUnfocusedCommand. The item parameter
        /// is not used, and mobtVehicle.NationalityId is not updated before the post, so the body
        /// carries whatever NationalityId mobtVehicle already holds.
        /// </summary>
        async void ExecuteNationalitySelectedCommand(DropDownListItem item)
        {
                                                       
            this.ShowNationalityList = false;
            this.NationalityDownArrowRotation=0;

            if (this.IsIdChanged)
            {
                using var progress = UserDialogs.Instance.Loading(AppResources.LoadingMessage4, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                {
                    try
                    {
                        ShowAppLoading();
                                              
                                HttpResponseMessage resultMsg = await Helper.PostWithAuthorizationAsync(this.mobtVehicle, Constants.GetPlateReferenceAPIUrlBase+Constants.GetPlateReferenceAPIUrlBaseExtension, AppHelper.token);
                                string result=await resultMsg.Content.ReadAsStringAsync();

                        if (result!=null)
                        {
                            if (result!="")
                            {
                                ApiResponse<VehiclePlate> apiResponse=JsonConvert.DeserializeObject<ApiResponse<VehiclePlate>>(result);

                                if (apiResponse!=null)
                                {
                                    if (apiResponse.IsSuccessful)
                                    {
                                        if (apiResponse.Result!=null)
                                        {
                                            List<DropDownListItem> ddliPlate1=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate2=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate3=new List<DropDownListItem>();

                                            List<DropDownListItem> ddliPlate10=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate12=new List<DropDownListItem>();

                                            List<DropDownListItem> ddliPlate21=new List<DropDownListItem>();
                                            List<DropDownListItem> ddliPlate22=new List<DropDownListItem>();



                                            if (apiResponse.Result.PlateRef1!=null)
                                            {
                                                ddliPlate1=apiResponse.Result.PlateRef1;

                                                if (this.DdliSelPlate1!=null)
                                                {
                                                    // Substring match here, while
                                                    // ExecuteIdUnfocusedCommand uses equality for the
                                                    // same list. A selected Value that is part of
                                                    // another option's Value can remove that other
                                                    // option instead.
                                                    int presentItemIndex = ddliPlate1.FindIndex(f => f.Value.Contains(this.DdliSelPlate1.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate1.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate1.Insert(0,this.DdliSelPlate1);
                                                    this.DdliSelPlate1=ddliPlate1[0];
                                                }
                                                else
                                                { 
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate1=ddliPlate1[0];
                                                    }
                                                }

                                                if (this.DdliSelPlate10!=null)
                                                {
                                                    int presentItemIndex = ddliPlate1.FindIndex(f => f.Value.Contains(this.DdliSelPlate10.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate1.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }

                                            }
                                            if (apiResponse.Result.PlateRef2!=null)
                                            {
                                                ddliPlate2=apiResponse.Result.PlateRef2;

                                                if (this.DdliSelPlate2!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate2.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate2.Insert(0, this.DdliSelPlate2);
                                                    this.DdliSelPlate2=ddliPlate2[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate2=ddliPlate2[0];
                                                    }
                                                }

                                                if (this.DdliSelPlate21!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate21.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }

                                                if (this.DdliSelPlate11!=null)
                                                {
                                                    int presentItemIndex = ddliPlate2.FindIndex(f => f.Value.Contains(this.DdliSelPlate11.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate2.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }

                                            }
                                            if (apiResponse.Result.PlateRef3!=null)
                                            {
                                                ddliPlate3=apiResponse.Result.PlateRef3;

                                                if (this.DdliSelPlate3!=null)
                                                {
                                                    int presentItemIndex = ddliPlate3.FindIndex(f => f.Value.Contains(this.DdliSelPlate3.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate3.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate3.Insert(0, this.DdliSelPlate3);
                                                    this.DdliSelPlate3=ddliPlate3[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate3=ddliPlate3[0];
                                                    }
                                                }
                                            }


                                            if (apiResponse.Result.PlateRef10!=null)
                                            {
                                                ddliPlate10=apiResponse.Result.PlateRef10;

                                                if (this.DdliSelPlate10!=null)
                                                {
                                                    int presentItemIndex = ddliPlate10.FindIndex(f => f.Value.Contains(this.DdliSelPlate10.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate10.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate10.Insert(0, this.DdliSelPlate10);
                                                    this.DdliSelPlate10=ddliPlate10[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate10=ddliPlate10[0];
                                                    }
                                                }


                                                if (this.DdliSelPlate1!=null)
                                                {
                                                    int presentItemIndex = ddliPlate10.FindIndex(f => f.Value.Contains(this.DdliSelPlate1.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate10.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }
                                            }
                                            if (apiResponse.Result.PlateRef12!=null)
                                            {
                                                ddliPlate12=apiResponse.Result.PlateRef12;

                                                if (this.DdliSelPlate12!=null)
                                                {
                                                    int presentItemIndex = ddliPlate12.FindIndex(f => f.Value.Contains(this.DdliSelPlate12.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate12.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate12.Insert(0, this.DdliSelPlate12);
                                                    this.DdliSelPlate12=ddliPlate12[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate12=ddliPlate12[0];
                                                    }
                                                }
                                        
                                            }
                                            if (apiResponse.Result.PlateRef20!=null)
                                            {
                                                ddliPlate21=apiResponse.Result.PlateRef20;

                                                if (this.DdliSelPlate21!=null)
                                                {
                                                    int presentItemIndex = ddliPlate21.FindIndex(f => f.Value.Contains(this.DdliSelPlate21.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate21.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate21.Insert(0, this.DdliSelPlate21);
                                                    this.DdliSelPlate21=ddliPlate21[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate21=ddliPlate21[0];
                                                    }
                                                }

                                                if (this.DdliSelPlate2!=null)
                                                {
                                                    int presentItemIndex = ddliPlate21.FindIndex(f => f.Value.Contains(this.DdliSelPlate2.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate21.RemoveAt(presentItemIndex);
                                                    }
                                            
                                                }



                                            }
                                            if (apiResponse.Result.PlateRef22!=null)
                                            {
                                                ddliPlate22=apiResponse.Result.PlateRef22;

                                                if (this.DdliSelPlate22!=null)
                                                {
                                                    int presentItemIndex = ddliPlate22.FindIndex(f => f.Value.Contains(this.DdliSelPlate22.Value));
                                                    if (presentItemIndex>-1)
                                                    {
                                                        ddliPlate22.RemoveAt(presentItemIndex);
                                                    }
                                                    ddliPlate22.Insert(0, this.DdliSelPlate22);
                                                    this.DdliSelPlate22=ddliPlate22[0];
                                                }
                                                else
                                                {
                                                    if (Device.RuntimePlatform == Device.iOS)
                                                    {
                                                        this.DdliSelPlate22=ddliPlate22[0];
                                                    }
                                                }
                                            }

                                            // The published lists are the response objects edited
                                            // above. PlateRef12 and PlateRef22 are again not
                                            // assigned to any property.
                                            ListVehPlate1=new List<DropDownListItem>();
                                            ListVehPlate1= apiResponse.Result.PlateRef1;

                                            ListVehPlate2=new List<DropDownListItem>();
                                            ListVehPlate2= apiResponse.Result.PlateRef2;

                                            ListVehPlate3=new List<DropDownListItem>();
                                            ListVehPlate3=apiResponse.Result.PlateRef3;
                                            ListVehPlate10=apiResponse.Result.PlateRef10;
                                            ListVehPlate21=apiResponse.Result.PlateRef20;
                                        
                                            this.SearchText="";
                                        }
                                          
                                    }
                                    else
                                    {
                                        // Unlike ExecuteIdUnfocusedCommand, a failed response
                                        // shows the server's error text here. An empty text shows
                                        // nothing, and a null Error throws into the catch below.
                                        string errorMsg = apiResponse.Error.Message;
                                        if (errorMsg!="")
                                        {
                                            ShowAppMsg(errorMsg);
                                        }
                                    }
                                }
                                else
                                {
                                    ShowAppMsg(AppResources.LoadingMessage16);
                                }
                            }
                            else
                            {
                                ShowAppMsg(AppResources.LoadingMessage16);
                            }
                        }
                        else
                        {
                            ShowAppMsg(AppResources.LoadingMessage16);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Every exception shows LoadingMessage16, and the exception text is not
                        // shown.
                        ShowAppMsg(AppResources.LoadingMessage16);
                    }
                    finally
                    {
                        HideAppLoading();
                    }
                }
            }
        }
        void ExecuteViewMakeYearTapCommand()
        {
            ShowMakeYearList=!ShowMakeYearList;
        }
        /// <summary>
        /// Closes the make-year list and sets its arrow to 90. The item is not used, the MakeYear
        /// text is not changed, and there is no await, so the method runs synchronously.
        /// </summary>
        async void ExecuteMakeYearSelectedCommand(DropDownListItem item)
        {
                                                                                                                                
                this.ShowMakeYearList = false;
                this.MakeYearDownArrowRotation = 90;

                              
        }
        void ExecuteViewModelTapCommand()
        {
            ShowModelList=!ShowModelList;
        }
        /// <summary>
        /// Same pattern for the model list: close it and set its arrow to 90. The item is not used.
        /// </summary>
        void ExecuteModelSelectedCommand(DropDownListItem item)
        {     
                this.ShowModelList = false;
                this.ModelDownArrowRotation = 90;

                              
        }
        void ExecuteViewColourTapCommand()
        {
            ShowColourList=!ShowColourList;
        }
        /// <summary>
        /// Reads DdliSelVehColor rather than the item parameter, so the selection must already be
        /// set when the command runs. A null selection makes the Desc access throw.
        /// </summary>
        void ExecuteColourSelectedCommand(DropDownListItem item)
        {
                                   
         
                this.Colour=this.DdliSelVehColor.Desc;

                this.ShowColourList =false;

               

                this.ColourDownArrowRotation=90;
                                             
        }
      
        /// <summary>
        /// With a serial number (SrlNo &gt; 0), it loads that vehicle under a loading dialog and
        /// opens EditVehicle in edit mode for it. Otherwise it opens EditVehicle in add mode with
        /// serial number 0.
        /// </summary>
        async void ExecuteAddCarButtonClickedCommand()
        {
            if (this.SrlNo>0)
            {
                using var loading = UserDialogs.Instance.Loading(AppResources.LoadingMessage30, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                {
                    await LoadVehicle(this.SrlNo);
                    // HideAppLoading runs before PushAsync. The UserDialogs loading dialog itself
                    // is disposed only when the if block ends, after the push.
                    HideAppLoading();

                    await Application.Current.MainPage.Navigation.PushAsync(new EditVehicle(PageTypes.EditVehicle, this.SrlNo));
                }
            }
            else
            {
                string pageType = PageTypes.AddVehicle; long srlNo = 0;
                await Application.Current.MainPage.Navigation.PushAsync(new EditVehicle(pageType, srlNo));
            }
        }
        /// <summary>
        /// Asks for confirmation with translated texts, and Cancel does nothing. On confirm it
        /// deletes the vehicle identified by item, reloads the list under a second loading dialog
        /// and shows MessageLbl2. Both dialogs are disposed when the if block ends.
        /// </summary>
        async void ExecuteDeleteVehicleCommand(string item)
        {
            var accept = await Application.Current.MainPage.DisplayAlert(Translator.GetByKey("MessageLbl"), Translator.GetByKey("DeleteVehicleLbl2"), Translator.GetByKey("ConfirmLbl"), Translator.GetByKey("CancelLbl"));

            if (accept)
            {
                using var loading = UserDialogs.Instance.Loading(AppResources.LoadingMessage29, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                {
                    await DeleteVehicle(item);
                    using var reloading = UserDialogs.Instance.Loading(AppResources.LoadingMessage30, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
                    {
                        await LoadVehicleList();
                        ShowAppMsg(Translator.GetByKey("MessageLbl2"));
                    }
                }
            }
        }
        /// <summary>
        /// item is the serial number as a string. Convert.ToInt64 returns 0 for null and throws
        /// FormatException for non-numeric text. It converts the string twice: once for loading and
        /// once for the new page.
        /// </summary>
        async void ExecuteViewCarTappedCommand(string item)
        {
            using var loading = UserDialogs.Instance.Loading(AppResources.LoadingMessage30, cancelText: AppResources.LoadingMessage2, maskType: MaskType.Black);
            {
                await LoadVehicle(Convert.ToInt64(item));
                HideAppLoading();

                await Application.Current.MainPage.Navigation.PushAsync(new EditVehicle(PageTypes.EditVehicle, Convert.ToInt64(item)));
            }
        }
        #endregion
        /// <summary>
        /// Hides six plate frames and grids. The nationality argument is not read, and
        /// ShowMainRegistrationNumberFrame keeps its value.
        /// </summary>
        private void SwitchPlates(string nationality)
        {
            this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;
            this.ShowCommonRegistrationNumberFrame = this.ShowKuwaitiGrid = false;
            this.ShowEmiratesGrid = this.ShowLeftCustomFrame = false;
        }
        /// <summary>
        /// Plate layout presets. Each calls ToString on param (a null param throws
        /// NullReferenceException), ignores the result, then sets the visibility flags. Common,
        /// English and Qatar give the same result: only the common registration frame is shown.
        /// </summary>
        void ShowCommonPlate(object param)
        {
            string type = param.ToString();
            this.ShowKuwaitiGrid = this.ShowEmiratesGrid = false;

            this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

        }
        /// <summary>
        /// Kuwaiti grid plus the common registration frame. ShowArabicPlate sets the same
        /// combination.
        /// </summary>
        void ShowKuwaitiPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid =  true;
            this.ShowEmiratesGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

            this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = false;
        }
        /// <summary>
        /// Emirates grid plus the common registration frame.
        /// </summary>
        void ShowEmiratesPlate(object param)
        {
            string type = param.ToString();

            this.ShowEmiratesGrid = true;
            this.ShowKuwaitiGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

           this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = false;                    
        }
        /// <summary>
        /// Main registration frame alone, with both grids hidden. ShowOmanPlate sets the same
        /// combination.
        /// </summary>
        void ShowSaudiPlate(object param)
        {
            string type = param.ToString();

            this.ShowEmiratesGrid = this.ShowKuwaitiGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

            this.ShowMainRegistrationNumberFrame = true;
            this.ShowCommonRegistrationNumberFrame = this.ShowLeftCustomFrame = false;
        }
        /// <summary>
        /// Same flags as ShowCommonPlate.
        /// </summary>
        void ShowEnglishPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid = this.ShowEmiratesGrid = false;

           this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;
        }
        /// <summary>
        /// Same flags as ShowKuwaitiPlate.
        /// </summary>
        void ShowArabicPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid =true;
            this.ShowEmiratesGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

           this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = false;
        }
        /// <summary>
        /// Same flags as ShowSaudiPlate.
        /// </summary>
        void ShowOmanPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid = false;
            this.ShowEmiratesGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

            this.ShowMainRegistrationNumberFrame = true;
            this.ShowCommonRegistrationNumberFrame = this.ShowLeftCustomFrame = false;

        }
        /// <summary>
        /// Same visible set as ShowCommonPlate: the common registration frame only.
        /// </summary>
        void ShowQatarPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid = false;
            this.ShowEmiratesGrid = this.ShowMidCustomFrame = this.ShowRightCustomFrame = false;

           this.ShowCommonRegistrationNumberFrame = true;
            this.ShowMainRegistrationNumberFrame = this.ShowLeftCustomFrame = false;

        }
        /// <summary>
        /// The only preset that shows the middle custom frame, together with the Kuwaiti grid. The
        /// common and main frames are hidden.
        /// </summary>
        void ShowBahrainPlate(object param)
        {
            string type = param.ToString();

            this.ShowKuwaitiGrid = true;
            this.ShowEmiratesGrid = this.ShowRightCustomFrame = false;

            this.ShowMidCustomFrame = true;
            this.ShowCommonRegistrationNumberFrame = this.ShowLeftCustomFrame = this.ShowMainRegistrationNumberFrame = false;

        }

        /// <summary>
        /// Hides every frame and the Emirates grid but leaves ShowKuwaitiGrid unchanged, so the
        /// Kuwaiti grid stays visible after this call if it was on.
        /// </summary>
        void HidePlateFrames(object param)
        {
            string type = param.ToString();

            this.ShowEmiratesGrid = this.ShowCommonRegistrationNumberFrame = false;
            this.ShowMainRegistrationNumberFrame = false;
            this.ShowLeftCustomFrame = false;
            this.ShowMidCustomFrame = false;
            this.ShowRightCustomFrame = false;
        }
         /// <summary>
         /// Sets exactly the same flags as HidePlateFrames, and also leaves ShowKuwaitiGrid
         /// unchanged.
         /// </summary>
         void ResetPlateFrames(object param)
        {
            string type = param.ToString();

            this.ShowEmiratesGrid = this.ShowCommonRegistrationNumberFrame = false;
            this.ShowMainRegistrationNumberFrame = false;
            this.ShowLeftCustomFrame = false;
            this.ShowMidCustomFrame = false;
            this.ShowRightCustomFrame = false;
        }
         /// <summary>
         /// Converts param to a string and changes no state; a null param throws. The two methods
         /// below do the same.
         /// </summary>
         void ReadPlateTypeFirst(object param)
        {
            string type = param.ToString();

        }
         void ReadPlateTypeSecond(object param)
        {
            string type = param.ToString();

        }
         void ReadPlateTypeThird(object param)
        {
            string type = param.ToString();

        }
    }
}
