/*
 * Backs a profile edit screen. Its bindable properties raise NotifyPropertyChanged on set, while
 * the command delegates read the backing fields directly. Choosing a country goes through a popup
 * page that receives ExecuteCountryCodeSelectedCommand as its callback; the country's Iso is then
 * looked up in ListMobileCode to select the dial-code item used to parse the mobile number. The
 * update command checks its inputs in a fixed order and stops at the first failure with a toast,
 * Italian or English depending on Helpers.Settings.CurrentLang, before posting an anonymous
 * profile object to "Users/EditProfile". FillMobilePrefix and FillGender load the pick lists from
 * the web service and report errors to App Center Crashes instead of throwing.
 */
using Acr.UserDialogs;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.GeneralCode;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Views;
using IxtaDex.Views.OverlayPages;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.ViewModels
{
    using IxtaDex.Models;

    /// <summary>
    /// Profile edit screen. The fields push change notifications for binding;
    /// validation reads the backing fields.
    /// </summary>
    public partial class ProfileViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Flipped by ExecuteViewGenderTapCommand to show or hide the gender list.
        /// </summary>
        bool showGenderList;
        public bool ShowGenderList { get => showGenderList; set { showGenderList = value; NotifyPropertyChanged(); } }

        int genderDownArrowRotation;
        public int GenderDownArrowRotation { get => genderDownArrowRotation; set { genderDownArrowRotation = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Set from the chosen item's Text. On update it must equal some ListGender item's Text,
        /// ignoring case.
        /// </summary>
        string gender;
        public string Gender { get => gender; set { gender = value; NotifyPropertyChanged(); } }

        string genderLbl;
        public string GenderLbl { get => genderLbl; set { genderLbl = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Filled by FillMobilePrefix. Each item's Value is compared with CountryModel.Iso and then
        /// passed to libphonenumber as the default region.
        /// </summary>
        List<DropDownListItem> listMobileCode;
        public List<DropDownListItem> ListMobileCode { get => listMobileCode; set { listMobileCode = value; NotifyPropertyChanged(); } }

        List<DropDownListItem> listGender;
        public List<DropDownListItem> ListGender { get => listGender; set { listGender = value; NotifyPropertyChanged(); } }

        DropDownListItem ddliSelGender;
        public DropDownListItem DdliSelGender { get => ddliSelGender; set { ddliSelGender = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Stays null until a country whose Iso matches a ListMobileCode item is chosen. While it
        /// is null, the update rejects the number.
        /// </summary>
        DropDownListItem ddliSelMobileCode;
        public DropDownListItem DdliSelMobileCode { get => ddliSelMobileCode; set { ddliSelMobileCode = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Must be set before an update with a valid number, because ExecuteUpdateClickedCommand
        /// writes user.Mob_Num.
        /// </summary>
        MobmUser user;
        public MobmUser User { get => user; set { user = value; NotifyPropertyChanged(); } }

        string name;
        public string Name { get => name; set { name = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Raw text as typed. It may include an international prefix, since it is parsed with the
        /// selected region only as the default.
        /// </summary>
        string mobileNumber;
        public string MobileNumber { get => mobileNumber; set { mobileNumber = value; NotifyPropertyChanged(); } }

        string email;
        public string Email { get => email; set { email = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Required by the update and sent as IdentificationNumber.
        /// </summary>
        string idNumber;
        public string IdNumber { get => idNumber; set { idNumber = value; NotifyPropertyChanged(); } }

        CountryModel selectedCountry;
        public CountryModel SelectedCountry { get => selectedCountry; set { selectedCountry = value; NotifyPropertyChanged(); } }

        #endregion

        #region Constructors

        /// <summary>
        /// Only wires the commands. The pick lists are loaded by the separate Fill methods.
        /// </summary>
        public ProfileViewModel()
        {
            CountryCodeTapped = new Command(ExecuteCountryCodeTapped);
            CountryCodeSelectedCommand = new Command<CountryModel>(ExecuteCountryCodeSelectedCommand);
            UpdateClickedCommand = new Command<object>(ExecuteUpdateClickedCommand);
            ViewGenderTapCommand = new Command(ExecuteViewGenderTapCommand);
            GenderSelectedCommand = new Command<DropDownListItem>(ExecuteGenderSelectedCommand);
        }

        #endregion

        #region Public Commands

        /// <summary>
        /// Backing fields for the bound commands. The public setters let a view swap them out.
        /// </summary>
        ICommand countryCodeTapped;
        ICommand countryCodeSelectedCommand;
        ICommand updateClickedCommand;
        ICommand viewGenderTapCommand;
        ICommand genderSelectedCommand;

        public ICommand CountryCodeTapped { get => countryCodeTapped; set => countryCodeTapped = value; }
        public ICommand CountryCodeSelectedCommand { get => countryCodeSelectedCommand; set => countryCodeSelectedCommand = value; }
        public ICommand UpdateClickedCommand { get => updateClickedCommand; set => updateClickedCommand = value; }
        public ICommand ViewGenderTapCommand { get => viewGenderTapCommand; set => viewGenderTapCommand = value; }
        public ICommand GenderSelectedCommand { get => genderSelectedCommand; set => genderSelectedCommand = value; }

        #endregion

        #region Commands Delegates
        /// <summary>
        /// A null argument leaves the current selection unchanged. If ListMobileCode is not loaded
        /// or has no item whose Value equals Iso, DdliSelMobileCode becomes null, and the next
        /// update fails the number check.
        /// </summary>
        private void ExecuteCountryCodeSelectedCommand(CountryModel countryModel)
        {
            if (countryModel != null)
            {
                SelectedCountry = countryModel;
                DdliSelMobileCode = listMobileCode?.FirstOrDefault(code => code.Value == countryModel.Iso);
            }
        }

        /// <summary>
        /// Opens CountriesPage as an Rg.Plugins.Popup page and passes the selection delegate so the
        /// page can report the chosen country back. Because this is async void, exceptions are
        /// caught here and reported, not surfaced.
        /// </summary>
        async void ExecuteCountryCodeTapped()
        {
            IProgressDialog progress = null;
            try
            {
                await PopupNavigation.Instance.PushAsync(new CountriesPage(ExecuteCountryCodeSelectedCommand));
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            if (progress != null)
            {
                progress.Dispose();
            }
        }

        /// <summary>
        /// Each tap inverts ShowGenderList.
        /// </summary>
        private void ExecuteViewGenderTapCommand()
        {
            if (showGenderList)
            {
                ShowGenderList = false;
            }
            else
            {
                ShowGenderList = true;
            }

            // Reassigning the same list raises PropertyChanged for ListGender, so bound views read
            // it again.
            ListGender = listGender;
        }

        /// <summary>
        /// Expects a non-null item, because Gender is read from its Text.
        /// </summary>
        private void ExecuteGenderSelectedCommand(DropDownListItem item)
        {
            DdliSelGender = item;
            Gender = ddliSelGender.Text;
        }

        /// <summary>
        /// Checks run in this order: dial code with an empty number, empty number, empty e-mail,
        /// possible number, name, ID number, gender. The first failure shows a toast and returns
        /// before any loading indicator is shown.
        /// </summary>
        async void ExecuteUpdateClickedCommand(object param)
        {
            IProgressDialog progress = null;
            try
            {
                var phoneNumberUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();

                // A chosen dial code with an empty number gets the prefix-specific message. The
                // else branch repeats the empty check for the case where no dial code is chosen.
                if (ddliSelMobileCode != null && string.IsNullOrEmpty(mobileNumber))
                {
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "INSERIRE IL NUMERO DI TELEFONO CON IL PREFISSO INTERNAZIONALE" : "PLEASE ENTER ME MOBILE NUMER WITH THE COUNTRY CODE");
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(mobileNumber))
                    {
                        Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "INSERIRE IL NUMERO DI TELEFONO" : "PLEASE ENTER ME MOBILE NUMER");
                        return;
                    }

                    if (string.IsNullOrEmpty(email))
                    {
                        Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "INSERIRE LA MAIL" : "PLEASE ENTER ME MAIL");
                        return;
                    }

                    // IsPossibleNumber checks only whether the length fits the region. On success
                    // the parsed NationalNumber, without the country prefix, is stored. For
                    // example, "+44 20 7946 0000" with region "GB" gives 2079460000.
                    if (ddliSelMobileCode != null && phoneNumberUtil.IsPossibleNumber(mobileNumber, ddliSelMobileCode.Value))
                    {
                        var resultNumber = phoneNumberUtil.Parse(mobileNumber, ddliSelMobileCode.Value);
                        user.Mob_Num = resultNumber.NationalNumber.ToString();
                    }
                    else
                    {
                        Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "NON HAI SCELTO NESSUN NUMERO O IL NUMERO INSERITO NON È VALIDO" : "YOU HAVE NOT CHOSEN ANY NUMBER OR THE NUMBER YOU ENTERED IS INVALID");
                        return;
                    }
                }

                if (string.IsNullOrEmpty(name))
                {
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "E' NECESSARIO INSERIRE IL NOME DI UTENTE" : "FIRST NAME MANDATORY");
                    return;
                }

                if (string.IsNullOrEmpty(idNumber))
                {
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "E' NECESSARIO INSERIRE IL PASSPORT NUMBER" : "PASSPORT NUMBER MANDATORY");
                    return;
                }

                // listGender must already be loaded: on a null list FirstOrDefault throws, and the
                // exception is caught below. The item's Value, not its Text, is what gets sent.
                var ddliGender = listGender.FirstOrDefault(ddli => ddli.Text.ToLower() == gender?.ToLower());
                if (ddliGender == null)
                {
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "DEVI SCEGLIERE IL TIPO DI SESSO" : "SELECT THE TYPE OF GENDER");
                    return;
                }

                // Every validation return happens before this call, so none of them leaves the
                // indicator showing.
                UserDialogs.Instance.ShowLoading();

                // CountryCode can't be null here, because the number check above required a
                // selected dial code.
                var obj = new
                {
                    IdentificationNumber = idNumber,
                    Gender = ddliGender.Value,
                    CountryCode = ddliSelMobileCode.Value,
                    MobileNumber = user.Mob_Num,
                    Email = email,
                };

                WsConsumer wsC = new WsConsumer();
                var resp = await wsC.AddAccountInfoGenericResponseAsync<long>("Users/EditProfile", obj);
            }
            catch (Exception ex) { Crashes.TrackError(ex); }
            // Runs after both a completed post and a caught exception.
            UserDialogs.Instance.HideLoading();
            if (progress != null) { UserDialogs.Instance.HideLoading(); progress.Dispose(); }
        }

        #endregion

        #region Fill Data
        async Task FillCountries()
        {
            HttpResponseMessage response = await ExternalApiService.GetRequest("Country/FindAllAsync");
            if (response.IsSuccessStatusCode)
            {
                var result = await response.Content.ReadAsStringAsync();
                List<CountryModel> countries = Newtonsoft.Json.JsonConvert.DeserializeObject<List<CountryModel>>(result);
            }
        }

        /// <summary>
        /// Success requires IsSuccessStatus and a non-null Result. The items are then taken from
        /// GenericResult, where each element is itself a list, and concatenated in order into
        /// ListMobileCode.
        /// </summary>
        async Task FillMobilePrefix()
        {
            IProgressDialog progress = null;
            try
            {
                UserDialogs.Instance.ShowLoading();

                WsConsumer wsC = new WsConsumer();
                ApiResponse<List<DropDownListItem>> resp = await wsC.GetGenericResponseAsync<List<DropDownListItem>>($"Users/GetMobileCodeList");
                if (resp.IsSuccessStatus && resp.Result != null)
                {
                    List<DropDownListItem> list = new List<DropDownListItem>();
                    foreach (List<DropDownListItem> ends in resp.GenericResult)
                    {
                        list.AddRange(ends);
                    }

                    ListMobileCode = list;
                }
            }
            catch (Exception ex) { Crashes.TrackError(ex, user != null ? user.Email : ""); }
            UserDialogs.Instance.HideLoading();
            if (progress != null) { UserDialogs.Instance.HideLoading(); progress.Dispose(); }
        }

        /// <summary>
        /// Replaces ListGender only on success, so a failed call keeps the existing list. No
        /// loading indicator is shown.
        /// </summary>
        async Task FillGender()
        {
            IProgressDialog progress = null;
            try
            {
                WsConsumer wsC = new WsConsumer();
                ApiResponse<List<DropDownListItem>> resp = await wsC.GetGenericResponseAsync<List<DropDownListItem>>($"Users/GetGenderList");
                if (resp.IsSuccessStatus && resp.Result != null) { ListGender = resp.Result; }
            }
            catch (Exception ex) { Crashes.TrackError(ex, user != null ? user.Email : ""); }
            if (progress != null) { UserDialogs.Instance.HideLoading(); progress.Dispose(); }
        }

        /// <summary>
        /// The parameter hides the user field. On success the returned long is stored as a string
        /// in Helpers.Settings.IdGroups, a toast confirms, and navigation returns to the root page.
        /// A failure status and an exception show the same error toast.
        /// </summary>
        async Task EditProfile(ReqProfileUpdate user)
        {
            IProgressDialog progress = null;
            try
            {
                UserDialogs.Instance.ShowLoading();

                WsConsumer wsC = new WsConsumer();
                var resp = await wsC.AddAccountInfoGenericResponseAsync<long>("Users/EditProfile", user);
                if (resp != null && resp.IsSuccessStatus)
                {
                    Helpers.Settings.IdGroups = resp.Result.ToString();
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "AGGIORNAMENTO COMPLETATO CON SUCCESSO" : "UPDATE SUCCESSFULLY COMPLETED");
                    UserDialogs.Instance.HideLoading();
                    // Navigation is marshalled onto the UI thread, and PopToRootAsync(false) skips
                    // the animation.
                    Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.Navigation.PopToRootAsync(false));
                }
                else
                {
                    Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "SI È VERIFICATO UN ERRORE SULLA VERIFICA DEI DATI INSERITI E" : "AN ERROR OCCURS WHILE VERIFYING THE INSERTED DATA");
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Toast(Helpers.Settings.CurrentLang == Constants.ITALIAN_LANG_CODE ? "SI È VERIFICATO UN ERRORE SULLA VERIFICA DEI DATI INSERITI E" : "AN ERROR OCCURS WHILE VERIFYING THE INSERTED DATA");
            }
            UserDialogs.Instance.HideLoading();
            if (progress != null)
            {
                UserDialogs.Instance.HideLoading();
                progress.Dispose();
            }
        }
        #endregion
    }
}
