/*
 * Backs the driver screens: it creates a blank driver or loads an existing one, and it saves,
 * deletes and opens drivers through web-service calls and page navigation. The constructor chooses
 * its mode from the serial number: zero prepares a new MobtDriver with default selections, and a
 * positive value loads the lookup lists, the driver list and that driver. SrlNo is shared state.
 * Save reads it to choose between the AddDriver and UpdateDriver endpoints, and a successful save
 * resets it to zero. After each successful save or delete, a "ProfileStatusUpdate" message goes
 * out over SignalR and DriverList is replaced with a fresh fetch.
 */
using IxtaDex.CustomControls;
using IxtaDex.LanguageResource;
using IxtaDex.Models;
using IxtaDex.Services;
using IxtaDex.SignalR;
using IxtaDex.Utilities;
using IxtaDex.Views;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Views.HomeView.MenuItemsViews.DriverViews;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Debug = System.Diagnostics.Debug;
using Console = System.Console;
using System.Collections.ObjectModel;

namespace IxtaDex.ViewModels
{
    public partial class DriverViewModel : BaseViewModel
    {

        #region Data elements

        /// <summary>
        /// Bound visibility of the nationality list; the selection handler sets it back to false to
        /// close the list.
        /// </summary>
        private bool showAssrNationalityList;
        public bool ShowAssrNationalityList { get { return this.showAssrNationalityList; } set { this.showAssrNationalityList = value; OnPropertyChanged(); } }

        /// <summary>
        /// Reset to Definitions.Number.Zero both at new-driver setup and when a nationality is
        /// picked.
        /// </summary>
        private int assrNationalityDownArrowRotation;
        public int AssrNationalityDownArrowRotation { get { return this.assrNationalityDownArrowRotation; } set { this.assrNationalityDownArrowRotation = value; } }

        /// <summary>
        /// Holds the placeholder resource text for a new driver, then the Label of whichever
        /// nationality item is picked.
        /// </summary>
        private string assrNationalityLbl;
        public string AssrNationalityLbl { get { return this.assrNationalityLbl; } set { this.assrNationalityLbl = value; OnPropertyChanged(); } }

        /// <summary>
        /// In the new-driver path this takes the Code of the default nationality item chosen in the
        /// constructor.
        /// </summary>
        private string nationality;
        public string AssrNationality { get { return this.nationality; } set { this.nationality = value; } }

        /// <summary>
        /// A new driver starts with ChkMale true and ChkFemale false.
        /// </summary>
        private bool chkMale;
        public bool ChkMale { get { return this.chkMale; } set { this.chkMale = value; OnPropertyChanged(); } }

        private bool chkFemale;
        public bool ChkFemale { get { return this.chkFemale; } set { this.chkFemale = value; OnPropertyChanged(); } }


        /// <summary>
        /// Set true after a successful add or update, and false during new-driver setup.
        /// </summary>
        private bool gotoDriverList;
        public bool GotoDriverList { get { return this.gotoDriverList; } set { this.gotoDriverList = value; } }

        /// <summary>
        /// Decides the save path: zero posts to AddDriver and a positive value posts to
        /// UpdateDriver. A negative value matches neither branch in the constructor or in save, so
        /// nothing is loaded or sent.
        /// </summary>
        private long srlNum;
        public long SrlNo { get { return this.srlNum; } set { this.srlNum = value; } }

        /// <summary>
        /// The object that save posts as JSON; the nationality handler writes the chosen Code into
        /// its Nationality.
        /// </summary>
        private MobtDriver mobilityDriver;
        public MobtDriver mobtDriver { get { return this.mobilityDriver; } set { this.mobilityDriver = value; OnPropertyChanged(); } }

        /// <summary>
        /// Chosen by the constructor as the first nationality item whose AlphaCode equals the name
        /// of ProfileStatusEnum.I, or null when none match.
        /// </summary>
        private DropDownListItem selDrvrNat;
        public DropDownListItem DdliSelDrvrNation { get { return this.selDrvrNat; } set { this.selDrvrNat = value; OnPropertyChanged(); } }

        /// <summary>
        /// Chosen by the same AlphaCode rule as DdliSelDrvrNation, but from the mobile code list.
        /// </summary>
        private DropDownListItem selMobCode;
        public DropDownListItem DdliSelMobileCode { get { return this.selMobCode; } set { this.selMobCode = value; OnPropertyChanged(); } }

        private List<DropDownListItem> listAssrNationality;
        public List<DropDownListItem> ListAssrNationality { get { return this.listAssrNationality; } set { this.listAssrNationality = value; OnPropertyChanged(); } }

        private List<DropDownListItem> listMobileCode;
        public List<DropDownListItem> ListMobileCode { get { return this.listMobileCode; } set { this.listMobileCode = value; OnPropertyChanged(); } }

        private CountryModel selectedCountry;
        public CountryModel SelectedCountry { get { return this.selectedCountry; } set { this.selectedCountry = value; } }

        /// <summary>
        /// Replaced as a whole collection after each successful save or delete, so bindings refresh
        /// through OnPropertyChanged.
        /// </summary>
        private ObservableCollection<ComboboxItem> driverList;
        public ObservableCollection<ComboboxItem> DriverList { get { return this.driverList; } set { this.driverList = value; OnPropertyChanged(); } }


        #endregion

        #region Constructor

        /// <summary>
        /// Commands are created synchronously, while data loading runs in Task.Run. The constructor
        /// therefore returns before the lists or the driver are present, and bound properties fill
        /// in later through change notifications.
        /// </summary>
        public DriverViewModel(string pageType, long srlNo)
        {
            this.CountrySelectedCommand = new Command(ExecuteCountrySelectedCommand);
            this.CountryCodeSelectedCommand = new Command<CountryModel>(ExecuteCountryCodeSelectedCommand);
            this.CountryCodeTapped = new Command(ExecuteCountryCodeTapped);
            this.SaveClickedCommand = new Command(ExecuteSaveClickedCommand);
            this.AddDriverClickedCommand = new Command(ExecuteAddDriverClickedCommand);
            this.ViewDriverTappedCommand = new Command<string>(ExecuteViewDriverTappedCommand);
            this.DeleteDriverCommand = new Command<string>(ExecuteDeleteDriverCommand);
            this.ViewAssrNationalityTapCommand = new Command(ExecuteViewAssrNationalityTapCommand);
            this.AssrNationalitySelectedCommand = new Command<DropDownListItem>(ExecuteAssrNationalitySelectedCommand);
           Task.Run(async () =>
                {
                    this.SrlNo = srlNo;
                    // New-driver path: both lookup lists are awaited before the FirstOrDefault
                    // lookups below, because those lookups read listAssrNationality and
                    // listMobileCode.
                    if (srlNo == Definitions.Number.Zero)
                    {
                        this.mobtDriver = new MobtDriver();
                        await this.GetNationalityList();
                        await this.GetMobCodeList();
                        this.DdliSelDrvrNation = this.listAssrNationality.Where(i => i.AlphaCode == Constants.ProfileStatusEnum.I.ToString()).FirstOrDefault();
                        this.DdliSelMobileCode = this.listMobileCode.Where(i => i.AlphaCode == Constants.ProfileStatusEnum.I.ToString()).FirstOrDefault();
                        this.AssrNationalityLbl = Languageresource.GetResourceValue("AssrNationality_Ph_Lbl_Txt");
                        // Reads Code through the backing field that the DdliSelDrvrNation setter
                        // just assigned.
                        this.AssrNationality = this.selDrvrNat.Code;
                        this.ChkMale = true;
                        this.ChkFemale = false;
                        this.ShowAssrNationalityList = false;
                        this.AssrNationalityDownArrowRotation = Definitions.Number.Zero;
                        this.GotoDriverList = false;
                    }
                    else if (srlNo > Definitions.Number.Zero)
                    {
                        await this.GetNationalityList();
                        await this.FetchAllDriverAsync();
                        await this.GetMobCodeList();
                        this.mobtDriver = await this.GetDriverAsync(srlNo);
                    }
                });
        }
        #endregion



        #region Commands

        #region Public commands
        public ICommand CountrySelectedCommand { get; private set; }
        public ICommand CountryCodeSelectedCommand { get; private set; }
        public ICommand MaleCheckedCommand { get; private set; }
        public ICommand FemaleCheckedCommand { get; private set; }
        private ICommand countryCodeTapped;
        public ICommand CountryCodeTapped { get { return this.countryCodeTapped; } set { this.countryCodeTapped = value; } }
        private ICommand saveClickedCommand;
        public ICommand SaveClickedCommand { get { return this.saveClickedCommand; } set { this.saveClickedCommand = value; } }

        #endregion

        #region Private commands
        public ICommand AddDriverClickedCommand { get; private set; }
        public ICommand ViewDriverTappedCommand { get; private set; }
        public ICommand DeleteDriverCommand { get; private set; }
        public ICommand ViewAssrNationalityTapCommand { get; private set; }
        public ICommand AssrNationalitySelectedCommand { get; private set; }
        #endregion

        #endregion


        #region Private Command implementation
        private void ExecuteCountrySelectedCommand()
        {
        }
        private void ExecuteCountryCodeSelectedCommand(CountryModel countryModel)
        {
        }

        private async void ExecuteCountryCodeTapped()
        {
        }

        private async void ExecuteViewAssrNationalityTapCommand()
        {
        }

        /// <summary>
        /// Closes the dropdown, shows the picked label and stores item.Code on the driver, so the
        /// next save sends it. A null item throws at item.Label, and the exception goes to
        /// MobileCatchBlock.
        /// </summary>
        private async void ExecuteAssrNationalitySelectedCommand(DropDownListItem item)
        {
            try
            {
                this.ShowAssrNationalityList = false;
                this.AssrNationalityDownArrowRotation = Definitions.Number.Zero;
                this.AssrNationalityLbl = item.Label;

                this.mobilityDriver.Nationality = item.Code;

            }
            catch (Exception exception)
            {
                Validations.MobileCatchBlock(pageName, exception, "ExecuteAssrNationalitySelectedCommand");
            }
        }
        private async void ExecuteSaveClickedCommand()
        {
            // Created outside the try so the catch block can still hide it.
            var progressDialog = AppUtilities.CreateProgressDialog();
            try
            {
                HttpResponseMessage response = null;
                progressDialog.Show();
                // Before any request is sent, the popup is dismissed and DriversListPage is
                // pushed, so an error alert appears over the list page.
                Application.Current.MainPage.Navigation.PopPopupAsync();

                await Application.Current.MainPage.Navigation.PushAsync(new DriversListPage());

                // srlNum is read here, so the value set by the constructor or by an earlier
                // successful save picks the endpoint.
                if (this.srlNum == Definitions.Number.Zero)
                {
                    using (var httpClient = AppUtilities.GetHttpClient())
                    {
                        // The response is awaited; the client is disposed at the end of the using
                        // block, but the response is still read afterwards.
                        response = await httpClient.PostAsJsonAsync(WebServices.AddDriver, this.mobilityDriver);
                    }
                    // Success sequence: connect to SignalR and send "ProfileStatusUpdate", then
                    // refresh DriverList. SrlNo is reset to zero, so a later save from this
                    // instance posts as a new driver.
                    if (response.IsSuccessStatusCode)
                    {
                        await SignalRService.ConnectAsync();
                        await SignalRService.SendMessage("ProfileStatusUpdate");

                        this.DriverList = await FetchAllDriverAsync();
                        this.GotoDriverList = true;
                        this.SrlNo = Definitions.Number.Zero;
                    }
                    else
                    {
                        // Add failures show the resource text keyed
                        // MobileApp_AndrItemsClickEvtTxt2. Update failures use the Txt3 key
                        // instead.
                        await App.Current.MainPage.DisplayAlert(Constants.AlertMsgTitleEnum.Error.ToString(), Languageresource.GetResourceValue("MobileApp_AndrItemsClickEvtTxt2"), Languageresource.GetResourceValue("Ok"));
                    }

                }
                else if (this.srlNum > Definitions.Number.Zero)
                {
                    using (var httpClient = AppUtilities.GetHttpClient())
                    {
                        response = await httpClient.PostAsJsonAsync(WebServices.UpdateDriver, this.mobilityDriver);
                    }
                    if (response.IsSuccessStatusCode)
                    {

                        await SignalRService.ConnectAsync();
                        await SignalRService.SendMessage("ProfileStatusUpdate");


                        this.DriverList = await FetchAllDriverAsync();
                        this.GotoDriverList = true;
                        this.SrlNo = Definitions.Number.Zero;
                    }
                    else
                    {

                        await App.Current.MainPage.DisplayAlert(Constants.AlertMsgTitleEnum.Error.ToString(), Languageresource.GetResourceValue("MobileApp_AndrItemsClickEvtTxt3"), Languageresource.GetResourceValue("Ok"));
                    }

                }

                // Hidden here on normal completion and in the catch on exceptions, so the dialog
                // closes either way.
                progressDialog.Hide();

            }

            catch (Exception exception)
            {
                progressDialog.Hide();
                Validations.MobileCatchBlock(pageName, exception, "ExecuteSaveClickedCommand");
            }

        }



        /// <summary>
        /// Resets navigation to the root page, then opens AddingDriverPage with
        /// Definitions.Number.Zero as its serial number argument.
        /// </summary>
        private async void ExecuteAddDriverClickedCommand()
        {
            try
            {
                // The using declaration disposes the dialog when the try block's scope ends, after
                // the explicit Hide.
                using var progressDialog = AppUtilities.CreateProgressDialog();
                progressDialog.Show();

                
                // Establish clean NavigationStack
                await Application.Current.MainPage.Navigation.PopToRootAsync();

                await Application.Current.MainPage.Navigation.PushAsync(new AddingDriverPage(Definitions.Number.Zero));

                progressDialog.Hide();
            }
            catch (Exception exception)
            {
                Validations.MobileCatchBlock(pageName, exception, "ExecuteAddDriverClickedCommand");
            }
        }

        private async void ExecuteDeleteDriverCommand(string item)
        {
            try
            {
                // Nothing is deleted unless the user answers Yes; the No branch only goes back to
                // the list page.
                var userDialogResult = await Application.Current.MainPage.DisplayAlert(Constants.AlertMsgTitleEnum.Confirm.ToString(), Languageresource.GetResourceValue("MobileApp_AndrItemsClickEvtTxt1"), Languageresource.GetResourceValue("Yes"), Languageresource.GetResourceValue("No"));

                if (userDialogResult == true)
                {
                    // A null or empty id is replaced by the string form of
                    // Definitions.Number.Zero, so a request is still sent with that value.
                    if (item is null || item.Equals(""))
                    {
                        item = Definitions.Number.Zero.ToString();
                    }

                    using var progressDialog = AppUtilities.CreateProgressDialog();
                    progressDialog.Show();

                    Application.Current.MainPage.Navigation.PopPopupAsync();

                    await Application.Current.MainPage.Navigation.PushAsync(new DriversListPage());


                    using (var httpClient = AppUtilities.GetHttpClient())
                    {
                        // The query string is built by plain concatenation: an item of "15"
                        // requests DriverDelete + "?srlNo=15". Result blocks until the response
                        // arrives.
                        var response = httpClient.GetAsync(WebServices.DriverDelete + "?srlNo=" + item).Result;

                        if (response.IsSuccessStatusCode)
                        {
                            // Same notify-then-refresh sequence as save, so other SignalR clients
                            // and this list both update after a delete.
                            await SignalRService.ConnectAsync();
                            await SignalRService.SendMessage("ProfileStatusUpdate");
                            this.DriverList = await FetchAllDriverAsync();
                        }
                        else
                        {
                            // The alert task is not awaited, so the dialog is hidden straight away
                            // while the alert stays open.
                            var displayAlertTask = Application.Current.MainPage.DisplayAlert(Constants.AlertMsgTitleEnum.Error.ToString(), Languageresource.GetResourceValue("MobileApp_AndrItemsClickEvtTxt4"), Languageresource.GetResourceValue("Ok"));
                            progressDialog.Hide();
                        }

                    }


                    // Runs on both the success and failure paths; on failure Hide has already been
                    // called once.
                    progressDialog.Hide();
                }
                else
                {
                    // The user declined: the popup is closed and the list page pushed, with no
                    // request sent.
                    Application.Current.MainPage.Navigation.PopPopupAsync();

                    await Application.Current.MainPage.Navigation.PushAsync(new DriversListPage());
                }

            }
            catch (Exception exception)
            {
                Validations.MobileCatchBlock(pageName, exception, "ExecuteDeleteDriverCommand");
            }

        }

        /// <summary>
        /// Opens an existing driver for editing. Convert.ToInt64 turns "42" into 42 for
        /// AddingDriverPage and a null string into 0. Non-numeric text throws FormatException,
        /// which MobileCatchBlock handles.
        /// </summary>
        private async void ExecuteViewDriverTappedCommand(string item)
        {
            try
            {
                // Dismissing the popup is started without awaiting it, before the dialog is shown
                // and the stack is popped to root.
                Application.Current.MainPage.Navigation.PopPopupAsync();

                using var progressDialog = AppUtilities.CreateProgressDialog();
                progressDialog.Show();

                // Establish clean NavigationStack
                await Application.Current.MainPage.Navigation.PopToRootAsync();

                await Application.Current.MainPage.Navigation.PushAsync(new AddingDriverPage(Convert.ToInt64(item)));

                progressDialog.Hide();

                progressDialog.Hide();

            }

            catch (Exception exception)
            {
                Validations.MobileCatchBlock(pageName, exception, "ExecuteViewDriverTappedCommand");
            }

        }
        #endregion
    }
}
