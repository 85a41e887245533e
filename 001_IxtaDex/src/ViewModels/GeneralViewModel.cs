/*
 * Backs the general menu and settings screens. Most of its commands open a progress dialog, do
 * their work, and then dispose the dialog after a short fixed delay. Commands read and write
 * per-user rows (settings, login, client) through the shared CrossWorker.IxtaDexEntity context,
 * keyed by GlobalSettings.CompCode and GlobalSettings.ClientCode, and commit with SaveChanges.
 * Notifications, security, privacy and terms pages are pushed with this view model as their
 * BindingContext, so the properties filled just before each push are what those pages show.
 * Choosing a language takes two steps: LanguageCheckedCommand only records SelectedLanguage, and
 * CloseMenuTappedCommand applies and stores it; logout also runs that second step.
 */
using Acr.UserDialogs;
using IxtaDex.Other;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Views;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Xamarin.Essentials.Permissions;

namespace IxtaDex.ViewModels
{
    public partial class GeneralViewModel : BaseViewModel
    {
        string _termsAndCondition;
        public string TermsAndCondition { get => _termsAndCondition; set => SetProperty(ref _termsAndCondition, value); }

        string _privacyPolicy;
        public string PrivacyPolicy { get => _privacyPolicy; set => SetProperty(ref _privacyPolicy, value); }

        /// <summary>
        /// Holds a pending language code ("en" or "ar") set by LanguageCheckedCommand. It only
        /// takes effect when CloseMenuTappedCommand runs with a non-empty value.
        /// </summary>
        string _selectedLanguage;
        public string SelectedLanguage { get => _selectedLanguage; set => SetProperty(ref _selectedLanguage, value); }

        ObservableCollection<DropDownListItem> _faqList;
        public ObservableCollection<DropDownListItem> FaqList { get => _faqList; set => SetProperty(ref _faqList, value); }

        bool _pageLoaded;
        public bool PageLoaded { get => _pageLoaded; set => SetProperty(ref _pageLoaded, value); }

        string _name;
        public string Name { get => _name; set => SetProperty(ref _name, value); }

        string _mobile;
        public string Mobile { get => _mobile; set => SetProperty(ref _mobile, value); }

        /// <summary>
        /// Base64 text of the picked profile image. When it is blank, PreviewImgSrc falls back to
        /// the globally stored image.
        /// </summary>
        string _imgByte;
        public string ImgByte { get => _imgByte; set => SetProperty(ref _imgByte, value); }

        string _imgSource;
        public string ImgSource { get => _imgSource; set => SetProperty(ref _imgSource, value); }

        /// <summary>
        /// Computed with no backing field, so SetProperty never raises a change for it. Code that
        /// changes ImgByte or ImgSource must raise "PreviewImgSrc" by hand for bindings to refresh.
        /// </summary>
        public ImageSource PreviewImgSrc
        {
            get
            {
                // Both branches return a string that becomes an ImageSource through Xamarin.Forms'
                // implicit string conversion. Example: before any pick, ImgByte is null and the
                // global image is shown; after a pick it is non-blank and the picked file path is
                // shown.
                if (string.IsNullOrWhiteSpace(ImgByte))
                    return GlobalSettings.ImgSource;
                else
                    return ImgSource;
            }

        }

        bool _isRememberMe;
        public bool IsRememberMe { get => _isRememberMe; set => SetProperty(ref _isRememberMe, value); }

        bool _isRemember;
        public bool IsRemember { get => _isRemember; set => SetProperty(ref _isRemember, value); }

        bool _isFingerPrintYn;
        public bool IsFingerPrintYn { get => _isFingerPrintYn; set => SetProperty(ref _isFingerPrintYn, value); }

        bool _isFingerPrint;
        public bool IsFingerPrint { get => _isFingerPrint; set => SetProperty(ref _isFingerPrint, value); }

        bool _chkEnglish;
        public bool ChkEnglish { get => _chkEnglish; set => SetProperty(ref _chkEnglish, value); }

        bool _chkArabic;
        public bool ChkArabic { get => _chkArabic; set => SetProperty(ref _chkArabic, value); }

        ObservableCollection<MobmNotification> _listNotification;
        public ObservableCollection<MobmNotification> ListNotification { get => _listNotification; set => SetProperty(ref _listNotification, value); }

        MediaFile _mediaFile;

        public GeneralViewModel(string pageType)
        {



            // English counts as the default, so a null or blank stored language checks it.
            // Examples: Language null gives ChkEnglish true and ChkArabic false; "ar" gives false
            // and true; any other code such as "fr" leaves both unchecked.
            ChkEnglish = (GlobalSettings.Language == "en" || string.IsNullOrWhiteSpace(GlobalSettings.Language)) ? true : false;
            ChkArabic = (GlobalSettings.Language == "ar") ? true : false;

            ProfileTappedCommand = new Command(ExecuteProfileTappedCommand);
            NotificationTappedCommand = new Command(ExecuteNotificationTappedCommand);
            SecurityTappedCommand = new Command(ExecuteSecurityTappedCommand);
            LanguageTappedCommand = new Command(ExecuteLanguageTappedCommand);
            PrivacyPolicyTappedCommand = new Command(ExecutePrivacyPolicyTappedCommand);
            LogoutTappedCommand = new Command(ExecuteLogoutTappedCommand);
            GotoEndorsementTappedCommand = new Command(ExecuteGotoEndorsementTappedCommand);
            GotoClaimIntimationTappedCommand = new Command(ExecuteGotoClaimIntimationTappedCommand);
            GotoSettingsTappedCommand = new Command(ExecuteGotoSettingsTappedCommand);
            TermsTappedCommand = new Command(ExecuteTermsTappedCommand);
            ContactUsTappedCommand = new Command(ExecuteContactUsTappedCommand);
            FAQTappedCommand = new Command(ExecuteFAQTappedCommand);
            CloseMenuTappedCommand = new Command(ExecuteCloseMenuTappedCommand);
            RememberMeToggledCommand = new Command(ExecuteRememberMeToggledCommand);
            FingerPrintToggledCommand = new Command(ExecuteFingerPrintToggledCommand);
            ChangePasswordClickedCommand = new Command(ExecuteChangePasswordClickedCommand);
            // The only command that takes a parameter: the label of the checked option, which
            // ExecuteLanguageCheckedCommand maps to a code.
            LanguageCheckedCommand = new Command<string>(ExecuteLanguageCheckedCommand);
            LogoutButtonClickedCommand = new Command(ExecuteLogoutButtonClickedCommand);
        }

        public ICommand ProfileTappedCommand { get; set; }
        public ICommand NotificationTappedCommand { get; set; }
        public ICommand SecurityTappedCommand { get; set; }
        public ICommand LanguageTappedCommand { get; set; }
        public ICommand PrivacyPolicyTappedCommand { get; set; }
        public ICommand LogoutTappedCommand { get; set; }
        public ICommand GotoEndorsementTappedCommand { get; set; }
        public ICommand GotoClaimIntimationTappedCommand { get; set; }
        public ICommand GotoSettingsTappedCommand { get; set; }
        public ICommand TermsTappedCommand { get; set; }
        public ICommand ContactUsTappedCommand { get; set; }
        public ICommand FAQTappedCommand { get; set; }
        public ICommand CloseMenuTappedCommand { get; set; }
        public ICommand RememberMeToggledCommand { get; set; }
        public ICommand FingerPrintToggledCommand { get; set; }
        public ICommand ChangePasswordClickedCommand { get; set; }

        public ICommand LanguageCheckedCommand { get; set; }
        public ICommand LogoutButtonClickedCommand { get; set; }
        private async void ExecuteProfileTappedCommand()
        {
            // Asks before any work, so a "no" answer returns without opening the progress dialog
            // or touching the media picker.
            var confirm = await UserDialogs.Instance.ConfirmAsync("Do you want to change profile image?");
            if (!confirm)
            {
                return;
            }
            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();

            MediaFile file;
            ReqViewTrxType reqViewTrxType;
            ReqProfileUpdate profileData = new ReqProfileUpdate();
            HttpResponseMessage response;


            // Awaiting a one-millisecond delay returns control to the UI loop so the progress
            // dialog can appear before the work that follows. The same step appears in most
            // commands below.
            await Task.Delay(1);
            if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
            {
                // The permission result is not checked; the photo picker below runs whether or not
                // storage access was granted.
                var result = await Permissions.RequestAsync<Permissions.StorageRead>();
            }
            file = await CrossMedia.Current.PickPhotoAsync();
            // A cancelled pick yields null. The dialog must be disposed here because the normal
            // dispose at the end is skipped.
            if (file == null)
            {
                progress.Dispose();
                return;
            }

            ImgSource = file.Path;
            // Setting ImgByte to a non-blank value switches PreviewImgSrc from the global image to
            // the path just stored in ImgSource.
            ImgByte = Convert.ToBase64String(GlobalSettings.HandleImageByte(file.Path));
            reqViewTrxType = new ReqViewTrxType(MobConstantConfigs.TrxType, MobConstantConfigs.TrxTypeMParam);
            // Records a transaction entry built from the shared TrxType and this screen's own
            // parameter. The other commands repeat this with their own parameter.
            MobileDataService.UpdateSetting(reqViewTrxType.TrxType, reqViewTrxType.TrxDescLocal, reqViewTrxType.TrxDescLatin);


            // The request identifies the user by company and member code and carries both the
            // local file path and the base64 image body.
            profileData.CustomerCode = GlobalSettings.CompCode;
            profileData.MemID = GlobalSettings.ClientCode;
            profileData.ImgSource = ImgSource;
            profileData.ImgByte = ImgByte;

            using (var client = new HttpClient(new System.Net.Http.HttpClientHandler() { UseDefaultCredentials = true, ClientCertificateOptions = ClientCertificateOption.Manual }))
            {
                StringContent content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(profileData), Encoding.UTF8, MobConstantConfigs.XTypeJSON);
                // Posts the JSON body to HostURL plus "MobImage/ProfileUpdate". The result is
                // parsed into ApiResponse<long>, but nothing below depends on it; the preview
                // refresh runs whatever the server answered.
                response = await client.PostAsync(MobConstantConfigs.HostURL + "MobImage/ProfileUpdate", content);
                var aResult = await response.Content.ReadAsStringAsync();
                ApiResponse<long> data = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse<long>>(aResult);
            }

            // Required because PreviewImgSrc is computed; without it the bound image keeps showing
            // the old source.
            OnPropertyChanged("PreviewImgSrc");

            progress.Dispose();
        }

        private async void ExecuteNotificationTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();
            ReqViewTrxType reqViewTrxType;

            await Task.Delay(1);
            CrossWorker.InitialiseEntity();

            NotificationList lstNotification = await Common.GetNotification();
            // Filled before the push so NotificationListPage, which binds to this instance, finds
            // the list already in place.
            ListNotification = lstNotification.ListNotification;
            await Application.Current.MainPage.Navigation.PushAsync(new NotificationListPage { BindingContext = this });

            reqViewTrxType = new ReqViewTrxType(MobConstantConfigs.TrxType, MobConstantConfigs.TrxTypeNParam);
            MobileDataService.UpdateSetting(reqViewTrxType.TrxType, reqViewTrxType.TrxDescLocal, reqViewTrxType.TrxDescLatin);

            // The dialog stays up for a fixed 800 ms after navigation starts, covering the page
            // transition.
            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteSecurityTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();

            await Task.Delay(1);
            // Looks up the current user's settings row; FirstOrDefault gives null when none
            // exists.
            MobmSetting mobmSetting = CrossWorker.IxtaDexEntity.MobmSettings.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
            // With the null-conditional and "== true", a missing row or a null flag both read as
            // false, so the switches start off for a user with no stored settings.
            IsRememberMe = (mobmSetting?.PasswordSave == true) ? true : false;
            IsFingerPrintYn = (mobmSetting?.IsFingerPrint == true) ? true : false;
            // The security page binds to this instance, so its switches show the values loaded
            // just above. Toggling them runs the two toggle commands further down.
            await Application.Current.MainPage.Navigation.PushAsync(new Securitypage { BindingContext = this });

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteLanguageTappedCommand()
        {
            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();
            ReqViewTrxType reqViewTrxType;
            MobmSetting mobmSetting;
            await Task.Delay(1);
            mobmSetting = CrossWorker.IxtaDexEntity.MobmSettings.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
            // Only overwrites the check flags when a stored row has a language; otherwise the
            // values set in the constructor remain.
            if (mobmSetting != null && mobmSetting.Language != null)
            {
                ChkEnglish = (mobmSetting.Language == "en" || string.IsNullOrWhiteSpace(GlobalSettings.Language)) ? true : false;
                ChkArabic = (mobmSetting.Language == "ar") ? true : false;
            }

            reqViewTrxType = new ReqViewTrxType(MobConstantConfigs.TrxType, MobConstantConfigs.TrxTypeLParam);
            MobileDataService.UpdateSetting(reqViewTrxType.TrxType, reqViewTrxType.TrxDescLocal, reqViewTrxType.TrxDescLatin);


            await Task.Delay(300);
            progress.Dispose();
        }

        private async void ExecutePrivacyPolicyTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            // The text is fetched before the page is pushed, so PrivacyPolicyPage opens with it
            // already bound.
            PrivacyPolicy = await GetPrivacyPolicy();
            await Application.Current.MainPage.Navigation.PushAsync(new PrivacyPolicyPage { BindingContext = this });

            await Task.Delay(200);
            progress.Dispose();
        }
        private async void ExecuteLogoutTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            await Task.Delay(1);

            // Replacing MainPage with a new NavigationPage rooted at LoginPage drops the whole
            // current navigation stack. This tap does not clear any stored session data; the
            // logout button below does.
            Application.Current.MainPage = new NavigationPage(new LoginPage());

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteFAQTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            CrossWorker.InitialiseEntity();

            await Task.Delay(1);
            // FAQPage is pushed without setting a BindingContext from this view model, unlike the
            // other pushed pages.
            await Application.Current.MainPage.Navigation.PushAsync(new FAQPage());

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteContactUsTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            await Task.Delay(1);
            await Application.Current.MainPage.Navigation.PushAsync(new ContactPage());

            await Task.Delay(200);
            progress.Dispose();
        }

        private async void ExecuteTermsTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();

            await Task.Delay(1);
            TermsAndCondition = await GetTermsAndCondition();
            await Application.Current.MainPage.Navigation.PushAsync(new TermConditionPage { BindingContext = this });

            CrossWorker.InitialiseEntity();
            // Looks up the list code "Terms" to build the activity text. When no such row exists,
            // no "U08" activity is logged.
            MobListCode mobListCodes = CrossWorker.IxtaDexEntity.MobListCodes.Where(t => t.ListCode == "Terms").FirstOrDefault();
            if (mobListCodes != null)
            {
                // Builds an HTML fragment from both descriptions. Example: DescLocal "A" and
                // DescLatin "B" give "From: &nbsp;A<br>&nbsp;B".
                Common.LastActivity("U08", "From: " + "&nbsp;" + mobListCodes.DescLocal + "<br>" + "&nbsp;" + mobListCodes.DescLatin);
            }

            await Task.Delay(200);
            progress.Dispose();
        }

        private async void ExecuteGotoEndorsementTappedCommand()
        {
            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            await Task.Delay(1);
            CrossWorker.InitialiseEntity();

            // Takes at most ten client rows for the current company and member, marks each for
            // removal, then adds one new row. The removals and the addition are committed together
            // by the single SaveChanges below.
            var mGeneral = CrossWorker.IxtaDexEntity.MobGeneralClients.Where(t => t.CustomerCode == GlobalSettings.CompCode && t.MemId == GlobalSettings.ClientCode).Take(10).ToList();

            foreach (var mGen in mGeneral)
            {
                CrossWorker.IxtaDexEntity.MobGeneralClients.Remove(mGen);
            }

            var mCust = new MobGeneralClient
            {
                CustomerCode = "S555",
                MemId = (GlobalSettings.ClientCode == "000387") ? "001354" : "000387",
                MemName = "Test Customer " + Guid.NewGuid().ToString()
            };

            CrossWorker.IxtaDexEntity.MobGeneralClients.Add(mCust);
            CrossWorker.IxtaDexEntity.SaveChanges();

            // Sets the endorsement screen's PageLoaded flag, then records activity code "U05". The
            // claim and settings commands below follow the same pattern with their own codes.
            BaseLifeEndorsmentViewModel.PageLoaded = true;
            Common.LastActivity("U05");

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteGotoClaimIntimationTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            CrossWorker.InitialiseEntity();

            await Task.Delay(1);

            var mGeneral = CrossWorker.IxtaDexEntity.MobGeneralClients.Where(t => t.CustomerCode == GlobalSettings.CompCode && t.MemId == GlobalSettings.ClientCode).Take(10).ToList();

            foreach (var mGen in mGeneral)
            {
                CrossWorker.IxtaDexEntity.MobGeneralClients.Remove(mGen);
            }

            var Category = new MobGeneralClient
            {
                CustomerCode = "S555",
                MemId = (GlobalSettings.ClientCode == "000387") ? "001354" : "000387",
                MemName = "Test Customer " + Guid.NewGuid().ToString()
            };

            CrossWorker.IxtaDexEntity.MobGeneralClients.Add(Category);
            CrossWorker.IxtaDexEntity.SaveChanges();

            // Same client-row replacement as the endorsement command; only the flag set here and
            // the activity code "U06" differ.
            BaseClaimViewModel.PageLoaded = true;
            Common.LastActivity("U06");

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteGotoSettingsTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            CrossWorker.InitialiseEntity();

            await Task.Delay(1);

            var mGeneral = CrossWorker.IxtaDexEntity.MobGeneralClients.Where(t => t.CustomerCode == GlobalSettings.CompCode && t.MemId == GlobalSettings.ClientCode).Take(10).ToList();

            foreach (var mGen in mGeneral)
            {
                CrossWorker.IxtaDexEntity.MobGeneralClients.Remove(mGen);
            }

            var Category = new MobGeneralClient
            {
                CustomerCode = "S555",
                MemId = (GlobalSettings.ClientCode == "000387") ? "001354" : "000387",
                MemName = "Test Customer " + Guid.NewGuid().ToString()
            };

            CrossWorker.IxtaDexEntity.MobGeneralClients.Add(Category);
            CrossWorker.IxtaDexEntity.SaveChanges();

            // Same client-row replacement again, followed by activity code "U03" and no page flag.
            Common.LastActivity("U03");

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteCloseMenuTappedCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            await Task.Delay(1);

            // A null or empty SelectedLanguage means no language was picked, so the method only
            // shows and then disposes the progress dialog.
            if (SelectedLanguage != null && SelectedLanguage != string.Empty)
            {
                GlobalSettings.IsChangeLanguage = true;
                // Stored in GlobalSettings before the main-thread block runs, so ChangeLanguage
                // and the row update below see the new code.
                GlobalSettings.Language = SelectedLanguage;

                // This call is not awaited. The block runs on the main thread while the 800 ms
                // delay and the dispose go ahead independently.
                MainThread.InvokeOnMainThreadAsync(async () =>
                {


                    ChangeLanguage(SelectedLanguage);


                    // Upserts the user's settings row: an existing row gets its display fields
                    // overwritten, and a missing row is created with them.
                    MobmSetting mobmSetting = CrossWorker.IxtaDexEntity.MobmSettings.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
                    if (mobmSetting != null)
                    {

                        // FontFamily and Culture are read after ChangeLanguage has run, so the row
                        // stores whatever that call left in GlobalSettings.
                        mobmSetting.FontFamily = GlobalSettings.FontFamily;
                        mobmSetting.Language = GlobalSettings.Language;
                        mobmSetting.Culture= GlobalSettings.Culture;
                        mobmSetting.LstUpdate = DateTime.Now;

                    }
                    else
                    {
                        mobmSetting = new MobmSetting
                        {
                            CompCode = GlobalSettings.CompCode,
                            MemID = GlobalSettings.ClientCode,
                            FontFamily = GlobalSettings.FontFamily,
                            Language = GlobalSettings.Language,
                            Culture = GlobalSettings.Culture,
                            LstUpdate = DateTime.Now
                        };

                        CrossWorker.IxtaDexEntity.MobmSettings.Add(mobmSetting);
                    }

                    // One commit covers both the update branch and the insert branch.
                    CrossWorker.IxtaDexEntity.SaveChanges();

                });
            }

            await Task.Delay(800);
            progress.Dispose();
        }

        private async void ExecuteRememberMeToggledCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            await Task.Delay(1);

            // Unlike the fingerprint toggle, this creates a settings row when none exists, so the
            // remember-me choice is always stored.
            MobmSetting mobmSetting = CrossWorker.IxtaDexEntity.MobmSettings.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
            if (mobmSetting != null)
            {
                // IsRememberMe is two-way bound to the switch, so it already holds the new state
                // when this command fires.
                mobmSetting.PasswordSave = IsRememberMe;
            }
            else
            {
                mobmSetting = new MobmSetting
                {
                    CompCode = GlobalSettings.CompCode,
                    MemID = GlobalSettings.ClientCode,
                    PasswordSave = IsRememberMe
                };

                CrossWorker.IxtaDexEntity.MobmSettings.Add(mobmSetting);
            }

            CrossWorker.IxtaDexEntity.SaveChanges();

            await Task.Delay(200);
            progress.Dispose();

        }

        private async void ExecuteFingerPrintToggledCommand()
        {

            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");

            CrossWorker.InitialiseEntity();

            await Task.Delay(1);

            MobmSetting mobmSetting = CrossWorker.IxtaDexEntity.MobmSettings.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();
            // A missing row means nothing is saved, and the fingerprint choice is kept only in
            // IsFingerPrintYn.
            if (mobmSetting != null)
            {
                mobmSetting.IsFingerPrint = IsFingerPrintYn;

                CrossWorker.IxtaDexEntity.SaveChanges();
            }

            await Task.Delay(200);
            progress.Dispose();

        }

        private async void ExecuteChangePasswordClickedCommand()
        {
            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();
            ReqViewTrxType reqViewTrxType;
            await Task.Delay(1);

            AlertData data = IxtaDex.Shared.XBaseCore.AlertSettings.ChangePasswordFormData(GlobalSettings.Language);
            // Shows an action sheet with the localized buttons. It returns the chosen button's
            // text, data.Cancel for the cancel button, or null when dismissed.
            string ChangeFormDataResult = await Application.Current.MainPage.DisplayActionSheet(data.Message, data.Cancel, null, data.Buttons);

            // Only a real choice goes on, and the chosen button text is what is sent to
            // PostChangePassword as the new password.
            if (ChangeFormDataResult != null && ChangeFormDataResult != data.Cancel)
            {
                MobmLogin mobmlogin = CrossWorker.IxtaDexEntity.MobmLogins.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();

                ApiResponse<List<DropDownListItem>> lstResult = ConvertApiResponse.PostChangePassword(mobmlogin.UserId, ChangeFormDataResult, "");

                // Success needs both Status 1 and at least one result item; on any other response
                // the local login row stays as it was.
                if (lstResult.Status == 1 && lstResult.ResultData.Any())
                {
                    mobmlogin.Password = ChangeFormDataResult;
                    mobmlogin.LstUpdate = DateTime.Now;

                    // The success alert is queued on the main thread and not awaited, so the
                    // method does not wait for the user to close it.
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        AlertData alertdata = IxtaDex.Shared.XBaseCore.AlertSettings.ChangePasswordSuccessAlert(GlobalSettings.Language);
                        await Application.Current.MainPage.DisplayAlert(alertdata.Title, alertdata.Message, alertdata.Cancel);
                    });
                }


                // Recorded for every non-cancel choice, whether or not the password change
                // succeeded.
                reqViewTrxType = new ReqViewTrxType(MobConstantConfigs.TrxType, MobConstantConfigs.TrxTypePCParam);
                MobileDataService.UpdateSetting(reqViewTrxType.TrxType, reqViewTrxType.TrxDescLocal, reqViewTrxType.TrxDescLatin);
            }

            await Task.Delay(200);
            progress.Dispose();
        }

        void ExecuteLanguageCheckedCommand(string language)
        {
            // Maps the option label to a language code. Any other label leaves SelectedLanguage
            // unchanged, and nothing is applied until CloseMenuTappedCommand runs.
            if (language == "English")
            {
                SelectedLanguage = "en";
            }
            else if (language == "Arabic")
            {
                SelectedLanguage = "ar";
            }
        }

        private async void ExecuteLogoutButtonClickedCommand()
        {
            var progress = Acr.UserDialogs.UserDialogs.Instance.Progress("Loading...");
            CrossWorker.InitialiseEntity();
            ReqViewTrxType reqViewTrxType;
            await Task.Delay(1);

            AlertData alertdata = IxtaDex.Shared.XBaseCore.AlertSettings.LogoutAlert(GlobalSettings.Language);
            // DisplayAlert with accept and cancel labels returns true only for accept; a false
            // answer skips straight to disposing the dialog.
            bool answer = await Application.Current.MainPage.DisplayAlert(alertdata.Title, alertdata.Message, alertdata.Accept, alertdata.Cancel);

            if (answer)
            {
                reqViewTrxType = new ReqViewTrxType(MobConstantConfigs.TrxType, MobConstantConfigs.TrxTypeLoParam);
                MobileDataService.UpdateSetting(reqViewTrxType.TrxType, reqViewTrxType.TrxDescLocal, reqViewTrxType.TrxDescLatin);

                ImageSource imageSource;

                MobGeneralClient mobGeneralClients;

                // The login row is fetched while CompCode and ClientCode still hold the session
                // values, just before the lines below clear them.
                var mobmlogin = CrossWorker.IxtaDexEntity.MobmLogins.Where(t => t.CompCode == GlobalSettings.CompCode && t.MemID == GlobalSettings.ClientCode).FirstOrDefault();

                // Clears every session field kept in GlobalSettings and marks the user as logged
                // out in persistent settings.
                GlobalSettings.UserID = string.Empty;
                GlobalSettings.CompCode = string.Empty;
                GlobalSettings.MasterPolicyNo = string.Empty;
                GlobalSettings.ClientCode = string.Empty;
                GlobalSettings.ClientName = string.Empty;
                GlobalSettings.GovtIDNo = string.Empty;
                GlobalSettings.MobileNumber = string.Empty;
                GlobalSettings.LastUpdatedDate = string.Empty;
                GlobalSettings.Email = string.Empty;
                GlobalSettings.ID_Flag = string.Empty;
                GlobalSettings.CustType = string.Empty;
                GlobalSettings.ImgSource = string.Empty;
                Helpers.Settings.UserLoggedYn = false;

                // Reuses the close-menu step so a pending SelectedLanguage choice is applied and
                // saved during logout.
                ExecuteCloseMenuTappedCommand();


                if (mobmlogin != null)
                {
                    // A login without saved password clears RememberMeString; otherwise its
                    // current value is kept.
                    RememberMeString = (mobmlogin.PasswordSave == false) ? "" : RememberMeString;

                    mobmlogin.LstUpdate = DateTime.Now;
                    mobmlogin.LstActivity = "Closed the App";

                    mobGeneralClients = CrossWorker.IxtaDexEntity.MobGeneralClients.Where(t => t.CustomerCode == GlobalSettings.CompCode && t.MemId == GlobalSettings.ClientCode).FirstOrDefault();

                    if (mobGeneralClients != null)
                    {
                        mobGeneralClients.LstUpdate = DateTime.Now;
                    }

                    // The GUID is the member code and company code joined by an underscore.
                    // Example: MemID "M1" and CompCode "C9" give "M1_C9".
                    mobmlogin.GUID = mobmlogin.MemID + "_" + mobmlogin.CompCode;
                    CrossWorker.IxtaDexEntity.SaveChanges();

                    Task.Delay(200);
                }



                if (mobmlogin != null)
                {
                    // Blanks the stored credentials on the same row after the activity fields
                    // above were saved, then commits again.
                    mobmlogin.UserId = "";
                    mobmlogin.Password = "";

                    mobmlogin.LstUpdate = DateTime.Now;
                    mobmlogin.LstActivity = "Closed the App";
                    mobmlogin.GUID = mobmlogin.MemID + "_" + mobmlogin.CompCode;
                    CrossWorker.IxtaDexEntity.SaveChanges();
                }

                // Looks up a login row by company code alone and sets its MemID and MemName to
                // that code before saving.
                mobmlogin = CrossWorker.IxtaDexEntity.MobmLogins.Where(t => t.CompCode == GlobalSettings.CompCode).FirstOrDefault();
                if (mobmlogin != null)
                {
                    mobmlogin.MemID = GlobalSettings.CompCode;
                    mobmlogin.MemName = GlobalSettings.CompCode;
                    mobmlogin.LstUpdate = DateTime.Now;
                    mobmlogin.LstActivity = "Closed the App";
                    mobmlogin.GUID = mobmlogin.MemID + "_" + mobmlogin.CompCode;

                    CrossWorker.IxtaDexEntity.SaveChanges();
                }


                byte[] bytes = await GlobalSettings.ReadFile(GlobalSettings.StartUpImage);
                // FromStream takes a factory, so every load of the image opens a fresh
                // MemoryStream over the same byte array rather than reusing one stream.
                imageSource = ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Sets the background on the main thread before the page is replaced. The main
                    // page at that moment is the one showing while the logout finishes.
                    Application.Current.MainPage.BackgroundImageSource = imageSource;
                });


                await Task.Delay(800);
                progress.Dispose();

                // The splash screen becomes the new root only after the dialog is disposed, which
                // ends the logout flow.
                Application.Current.MainPage = new SplashScreen();
            }
            else
                progress.Dispose();
        }

    }
}
