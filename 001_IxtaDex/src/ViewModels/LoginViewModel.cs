/*
 * Handles the login screen: it checks the entered country code, mobile number and password,
 * validates the number, calls the login API and copies the returned account details into the
 * static Session before moving to the home tabs. The same post-login setup in
 * DoLoginConfigurations also runs after fingerprint sign-in, which reuses the password saved by an
 * earlier successful password login. Other commands open the country picker, toggle remember-me,
 * start OTP sign-in, or go to registration and password reset. Those flows pass the current number
 * and country to the next screen by writing static members on other view models before navigating.
 */
using Acr.UserDialogs;
using IxtaDex.Helpers;
using IxtaDex.Models;
using IxtaDex.Resx;
using IxtaDex.Shared;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Views;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.ViewModels
{
    public partial class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Set together with _ddliSelMobileCode by ExecuteCountryCodeSelectedCommand; login reads
        /// its Iso for phone validation, and the Email reset branch reads its Country without a
        /// null check.
        /// </summary>
        private CountryModel _selectedCountry;
        public CountryModel SelectedCountry { get { return _selectedCountry; } set { _selectedCountry = value; } }


        /// <summary>
        /// Holds the selected dialling code in Value, which is prefixed to the mobile number
        /// everywhere a full number is built. Password login refuses to run while this is null.
        /// </summary>
        private DropDownListItem _ddliSelMobileCode;
        public DropDownListItem DdliSelMobileCode { get { return _ddliSelMobileCode; } set { _ddliSelMobileCode = value; } }


        private string _txtMobileNo;
        public string MobileNo { get { return _txtMobileNo; } set { _txtMobileNo = value; } }


        private string _txtPassword;
        public string Password { get { return _txtPassword; } set { _txtPassword = value; } }

        /// <summary>
        /// Flipped together with _RememberMeImg by ExecuteRememberMeCheckedCommand; login reads it
        /// to decide whether the credentials are saved.
        /// </summary>
        private bool _isRememberMe;
        public bool IsRememberMe { get { return _isRememberMe; } set { _isRememberMe = value; } }

        private string _RememberMeImg;
        public string RememberMeImg { get { return _RememberMeImg; } set { _RememberMeImg = value; } }


        /// <summary>
        /// Binds every command to its handler. The country-selection command receives an untyped
        /// parameter and casts it to CountryModel, so binding any other type throws
        /// InvalidCastException.
        /// </summary>
        public LoginViewModel()
        {
            FingerPrintClickedCommand = new Command(ExecuteFingerPrintClickedCommand);
            LoginClickedCommand = new Command(ExecuteLoginClickedCommand);
            BackButtonClickedCommand = new Command(ExecuteBackButtonClickedCommand);
            SignUpButtonClickedCommand = new Command(ExecuteSignUpButtonClickedCommand);
            GoToForgetPasswordTapped = new Command(ExecuteGoToForgetPasswordTapped);
            RememberMeCheckedCommand = new Command(ExecuteRememberMeCheckedCommand);
            CountryCodeSelectedCommand = new Command<object>((country) => ExecuteCountryCodeSelectedCommand((CountryModel)country));
            CountryCodeTapped = new Command(ExecuteCountryCodeTapped);
            LnkGoToQuickPolicy = new Command(ExecuteLnkGoToQuickPolicy);
            ContinueToForgotPasswordClickedCommand = new Command(ExecuteContinueToForgotPasswordClickedCommand);
        }


        public ICommand CountryCodeSelectedCommand { get; private set; }
        public ICommand CountryCodeTapped { get; private set; }
        public ICommand LoginClickedCommand { get; private set; }
        public ICommand BackButtonClickedCommand { get; private set; }
        public ICommand SignUpButtonClickedCommand { get; private set; }
        public ICommand GoToForgetPasswordTapped { get; private set; }
        public ICommand RememberMeCheckedCommand { get; private set; }
        public ICommand FingerPrintClickedCommand { get; private set; }
        public ICommand LnkGoToQuickPolicy { get; private set; }
        public ICommand ContinueToForgotPasswordClickedCommand { get; private set; }

        /// <summary>
        /// Stops at the first missing input (code, then number, then password) with a toast. It
        /// then validates the number, builds the request and, on Status 1, fills Session and
        /// finishes setup either here or through the profile-update page.
        /// </summary>
        private async void ExecuteLoginClickedCommand()
        {
            if (_ddliSelMobileCode == null)
            {
                Helpers.HelperMethod.ToastMessageAlert(IxtaDexResources.select_your_country_code);
                return;
            }
            else if (string.IsNullOrEmpty(_txtMobileNo))
            {
                Helpers.HelperMethod.ToastMessageAlert(IxtaDexResources.enter_your_mobile_no);
                return;
            }
            else if (string.IsNullOrEmpty(_txtPassword))
            {
                Helpers.HelperMethod.ToastMessageAlert(IxtaDexResources.enter_your_password);
                return;
            }
            else
            {
                IProgressDialog loader = UserDialogs.Instance.Loading(IxtaDexResources.checking_please_wait);
                // The code's Value and the typed number are joined without a separator; for
                // example "+968" and "91234567" give "+96891234567".
                string sMobileNosToAdd = _ddliSelMobileCode.Value + _txtMobileNo;

                string sValidatePhoneNumber = await Helpers.HelperMethod.ValidatePhoneNumber(_selectedCountry.Iso, sMobileNosToAdd);
                // Only a non-empty result equal to INVALID_MOBILE_NO blocks login; a null, empty
                // or any other result lets the request go ahead.
                if (!string.IsNullOrEmpty(sValidatePhoneNumber))
                {
                    if (sValidatePhoneNumber.Equals(AppConstant.INVALID_MOBILE_NO))
                    {
                        Helpers.HelperMethod.ToastMessageAlert(AppMessages.REG_INVALID_MOBILE);
                        loader.Hide();
                        return;
                    }
                }

                // The password is passed through _ComputeHash and then GetMD5. The fingerprint
                // path applies the same chain to the stored password, so both produce the same
                // value for the same password.
                ReqValidateLogin objReqValidateLogin = new ReqValidateLogin
                {
                    PhoneNo    = sMobileNosToAdd,
                    Password   = HelperMethod.GetMD5(HelperMethod._ComputeHash(_txtPassword)),
                    Device     =Device.RuntimePlatform,
                    IsSendWelcomeEmail = 1
                };

                ApiResponse<RespValidateLogin> respValidateLogin = await _apiServices.Login(objReqValidateLogin);

                if (respValidateLogin.Status == 1)
                {
                    // The token is written both to persistent storage under AUTHTOKEN and to
                    // Session, and the plain password is kept under FINGERPRINT_PASSWORD so that
                    // later fingerprint logins can resend it.
                    HelperMethod.SetValue(AppConstant.AUTHTOKEN, respValidateLogin.Data.AccessToken, AppConstant.STORED_STRING);
                    Session.ParentMobileNo   = sMobileNosToAdd;
                    Session.ParentEmailId    = respValidateLogin.Data.ParentDetails.EmailAddress;
                    Session.CorpCode         = respValidateLogin.Data.ParentDetails.CorpCode;
                    Session.ParentCode       = respValidateLogin.Data.ParentDetails.ParentCode;
                    Session.UserLibraryDocId = respValidateLogin.Data.ParentDetails.UserLibraryDocId;
                    Session.AccessToken      = respValidateLogin.Data.AccessToken;
                    Session.ProfileDetails   = respValidateLogin.Data.ParentDetails.profileDetails;
                    Session.ParentFullName   = respValidateLogin.Data.ParentDetails.FullName;
                    Session.GroupCode        = respValidateLogin.Data.ParentDetails.GroupCode;
                    Session.ProfilePicUrl    = respValidateLogin.Data.ParentDetails.ProfilePicUrl;
                    Session.CalendarReminder = respValidateLogin.Data.ParentDetails.CalendarReminder;
                    HelperMethod.SetValue(AppConstant.PUSHEVENTENABLE, "0", AppConstant.STORED_STRING);
                    HelperMethod.SetValue(AppConstant.FINGERPRINT_PASSWORD, _txtPassword, AppConstant.STORED_STRING);
                    // The saved-login key is prefixed with the current entity name. When
                    // remember-me is off, null is stored in its place, overwriting any earlier
                    // saved credentials.
                    SimpleObjectStorageService.SetObjectStorageService(App.CurrentEntityInformation.EntityName + SimpleObjectStorageService.Keys.SAVEDLOGINDETAILS,
                        _isRememberMe ? new List<Shared.Entities.UsrLogInDetails> { new Shared.Entities.UsrLogInDetails { BEN_VALUE = sMobileNosToAdd, PASSWORD = _txtPassword } } : null);
                    // When ProfileDetails is null, no navigation happens: Session stays filled,
                    // the spinners are hidden and the user remains on this page.
                    if (Session.ProfileDetails != null)
                    {
                        Session.ProfileDetailsSerializer = JsonConvert.SerializeObject(Session.ProfileDetails);
                        Session.IsNeedToShowProfileUpdatePopup = false;

                        bool isConfirmedDetailsUpdateRequired = respValidateLogin.Data.ParentDetails.IsConfirmedDetailsUpdateRequired;
                        bool isImpotantDocsReqUpdate = respValidateLogin.Data.ParentDetails.ImpotantDocsReqUpdate;
                        // If either update flag is set, the back stack is cleared and
                        // CheckProfileUpdatePage is given a callback that runs its own view
                        // model's DoLoginConfigurations. Otherwise setup runs immediately.
                        if (isConfirmedDetailsUpdateRequired || isImpotantDocsReqUpdate)
                        {
                            await _navigationService.NavigateAndClearBackStackAsync<CheckProfileUpdatePage>(page => page.GetViewModel().DoLoginConfigurations());
                        }
                        else
                        {
                            await DoLoginConfigurations();
                        }
                    }
                }
                // Hides a fresh Loading() dialog and then the loader created above. This runs
                // after any non-success Status too.
                UserDialogs.Instance.Loading().Hide();
                loader.Hide();
            }
        }
        /// <summary>
        /// The spinner shown here is hidden only after a successful pop; when there is no page to
        /// pop, neither hide call runs.
        /// </summary>
        private async void ExecuteBackButtonClickedCommand()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            await Helpers.HelperMethod.FadeAnimate();
            if (_navigationService.CanPopPage())
            {
                await _navigationService.PopAsync();
                UserDialogs.Instance.Loading().Hide();
                loading.Hide();
            }
        }

        private async void ExecuteSignUpButtonClickedCommand()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            await _navigationService.NavigateAsync<RegisterPage>();
            UserDialogs.Instance.Loading().Hide();
            loading.Hide();
        }


        /// <summary>
        /// Offers WhatsApp or Email reset through an action sheet. Each branch, and Cancel, hides
        /// the spinner shown before the sheet opens.
        /// </summary>
        private async void ExecuteGoToForgetPasswordTapped()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            var actionSheetConfig = new ActionSheetConfig();
            actionSheetConfig.SetTitle("");
            actionSheetConfig.Add("WhatsApp", async () =>
            {
                UserDialogs.Instance.Loading().Hide();
                loading.Hide();

                // Both static fields are cleared so that the WhatsApp reset page starts without a
                // number left from an earlier visit.
                ForgetPasswordWhatsAppViewModel.CountryCodeWithMobileNo = null;
                ForgetPasswordWhatsAppViewModel.MobileNo = null;
                await _navigationService.NavigateAsync<ForgotPasswordByMobile>();
            });
            actionSheetConfig.Add("Email", async () =>
            {
                // The alert is awaited first; the current login fields are then copied into static
                // members of ForgetPasswordViewModel and DdliSelCountryModel before
                // ForgotPasswordPage is pushed with the code and number.
                await Helpers.HelperMethod.DisplayAlert(AppConstant.ResetPasswordReqMessage);

                ForgetPasswordViewModel.MobileNo = _txtMobileNo;
                ForgetPasswordViewModel.Password = _txtPassword;
                ForgetPasswordViewModel.IsRememberMe = _isRememberMe;
                ForgetPasswordViewModel.RememberMeImg = _RememberMeImg;
                ForgetPasswordViewModel.CountryName = _selectedCountry.Country;
                ForgetPasswordViewModel.MobileCode = _ddliSelMobileCode;
                DdliSelCountryModel.ddliSelMobileCode = _ddliSelMobileCode;

                await Application.Current.MainPage.Navigation.PushAsync(new ForgotPasswordPage(_ddliSelMobileCode?.Value, _txtMobileNo, null));
                UserDialogs.Instance.Loading().Hide();
                loading.Hide();
            });
            actionSheetConfig.SetCancel("Cancel", async () =>
            {
                UserDialogs.Instance.Loading().Hide();
                loading.Hide();
            });
            var selectActionItem = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(actionSheetConfig);

        }
        /// <summary>
        /// Sets the country and a new drop-down item from the same CountryModel. A null argument
        /// throws NullReferenceException on countryModel.Country.
        /// </summary>
        private void ExecuteCountryCodeSelectedCommand(CountryModel countryModel)
        {
            _selectedCountry = countryModel;
            _ddliSelMobileCode = new DropDownListItem { ItemDesc = countryModel.Country, Value = countryModel.Value };
        }
        private async void ExecuteCountryCodeTapped()
        {
            // The selection handler is passed to the popup page as a delegate, so a country chosen
            // there goes through the same path as the bound command.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Views.OverlayPages.CountriesPage(ExecuteCountryCodeSelectedCommand));
        }

        /// <summary>
        /// The two branches cover both bool values, so each call flips the flag and swaps the check
        /// image to match.
        /// </summary>
        private void ExecuteRememberMeCheckedCommand()
        {
            if (_isRememberMe == true)
            {
                _isRememberMe = false;
                _RememberMeImg = ImageConstants.NotChecked;
            }
            else if (_isRememberMe == false)
            {
                _isRememberMe = true;
                _RememberMeImg = ImageConstants.Checked;
            }
        }

        public async Task<string> ValidateCountryCode(string countryCode, string mobileNo)
        {
            string _baseApiUrl = "http://apilayer.net/api/";
            HttpResponseMessage response = await _apiServices.ExecuteGetArray(
                _baseApiUrl + "validate?access_key=" + "YOUR_APILAYER_ACCESS_KEY" + "&number=" + mobileNo + "&country_code=" + countryCode + "&format=3", false);
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
            }

            return null;
        }

        /// <summary>
        /// Runs the platform biometric prompt first. Login is attempted only when a password was
        /// stored by an earlier password login and authentication succeeded.
        /// </summary>
        private async void ExecuteFingerPrintClickedCommand()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            var objAuthReq = new AuthenticationRequestConfiguration("Fingerprint Authentication", "Cancel")
            {
                AllowAlternativeAuthentication = true,
                UseDialog = false
            };
            var result = await CrossFingerprint.Current.AuthenticateAsync(objAuthReq);

            string lstrFingerPrintStatus = HelperMethod.GetValue(AppConstant.FINGERPRINT_PASSWORD, AppConstant.STORED_STRING);
            if (!String.IsNullOrEmpty(lstrFingerPrintStatus))
            {
                if (result.Authenticated == true)
                {
                    _isRememberMe = true;
                    ReqValidateLogin objReqValidateLogin = new ReqValidateLogin
                    {
                        PhoneNo = _ddliSelMobileCode?.Value + _txtMobileNo,
                        Password = HelperMethod.GetMD5(HelperMethod._ComputeHash(HelperMethod.GetValue(AppConstant.FINGERPRINT_PASSWORD, AppConstant.STORED_STRING))),
                        Device = Device.RuntimePlatform,
                        IsSendWelcomeEmail = 1
                    };
                    ApiResponse<RespValidateLogin> respValidateLogin = await _apiServices.Login(objReqValidateLogin);

                    if (respValidateLogin.Status == 1)
                    {
                        _isRememberMe = true;
                        HelperMethod.SetValue(AppConstant.AUTHTOKEN, respValidateLogin.Data.AccessToken, AppConstant.STORED_STRING);
                        Session.ParentMobileNo = _ddliSelMobileCode?.Value + _txtMobileNo;
                        Session.ParentEmailId = respValidateLogin.Data.ParentDetails.EmailAddress;
                        Session.CorpCode = respValidateLogin.Data.ParentDetails.CorpCode;
                        Session.ParentCode = respValidateLogin.Data.ParentDetails.ParentCode;
                        Session.UserLibraryDocId = respValidateLogin.Data.ParentDetails.UserLibraryDocId;
                        Session.AccessToken = respValidateLogin.Data.AccessToken;
                        Session.ProfileDetails = respValidateLogin.Data.ParentDetails.profileDetails;
                        Session.ParentFullName = respValidateLogin.Data.ParentDetails.FullName;
                        Session.GroupCode = respValidateLogin.Data.ParentDetails.GroupCode;
                        Session.ProfilePicUrl = respValidateLogin.Data.ParentDetails.ProfilePicUrl;
                        Session.CalendarReminder = respValidateLogin.Data.ParentDetails.CalendarReminder;
                        HelperMethod.SetValue(AppConstant.PUSHEVENTENABLE, "0", AppConstant.STORED_STRING);
                        await DoLoginConfigurations();
                    }
                }
            }
            // Only Failed, TooManyAttempts and UserCanceled hide the spinner here; on success it
            // is hidden inside DoLoginConfigurations.
            if (result.Authenticated == false)
            {
                if ((result.Status == FingerprintAuthenticationResultStatus.Failed)
                    || (result.Status == FingerprintAuthenticationResultStatus.TooManyAttempts)
                    || (result.Status == FingerprintAuthenticationResultStatus.UserCanceled))
                {
                    UserDialogs.Instance.Loading().Hide();
                    loading.Hide();
                }
            }
        }

        /// <summary>
        /// Requests an OTP for the full number. On Status 1 it copies the number, code and country
        /// into static members of OTPViewModel, VerifyOTPViewModel and ForgetPasswordViewModel,
        /// then pushes NewPinPage.
        /// </summary>
        private async void ExecuteLnkGoToQuickPolicy()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            string sCountryCodeWithMobile = string.Empty;
            sCountryCodeWithMobile = _ddliSelMobileCode?.Value + _txtMobileNo;
            // Set before the request and checked after it, so the NewPinPage branch runs when the
            // value is still "Login" on return.
            OTPViewModel.IsModalFrom = "Login";

            ReqRequestOTP objReqRequestOTP = new ReqRequestOTP
            {
                ParentMobileNumber  = sCountryCodeWithMobile,
                StartSmsWithCountry = IxtaDexResources.SMS_BEGINS_WITH,
                OtpMsg              = IxtaDexResources.OTP_MSG
            };
            ApiResponse<bool> objResponse = await _apiServices.SendOTP(objReqRequestOTP);
            if (objResponse.Status == 1)
            {
                OTPViewModel.MobileNo    = _txtMobileNo;
                OTPViewModel.MobileCode  = _ddliSelMobileCode;
                OTPViewModel.CountryName = _selectedCountry?.Country;
                loading.Hide();
                if (OTPViewModel.IsModalFrom == "Login")
                {
                    // The OTP response's Data and TotalCount are handed to VerifyOTPViewModel as
                    // the expected OTP and its time value.
                    VerifyOTPViewModel.RetriveForgetOTP    = objResponse.Data;
                    VerifyOTPViewModel.OTPTime          = objResponse.TotalCount;
                    ForgetPasswordViewModel.MobileNo       = _txtMobileNo;
                    ForgetPasswordViewModel.MobileCode     = _ddliSelMobileCode;
                    ForgetPasswordViewModel.CountryName    = _selectedCountry?.Country;
                    VerifyOTPViewModel.OtpMsg           = IxtaDexResources.Use_OTP_To_Login_Message;
                    // NewPinPage receives 1, the SMS channel constant, and a user whose Stkmno is
                    // the full number built above.
                    await Application.Current.MainPage.Navigation.PushAsync(new NewPinPage(1, CommonConstants.SMS, new Shared.Entities.MobmUser { Stkmno = sCountryCodeWithMobile }));
                    UserDialogs.Instance.Loading().Hide();
                    loading.Hide();
                }
            }
        }

        /// <summary>
        /// Opens ForgotPasswordPage directly with the current code value (null if none is chosen)
        /// and the typed number, with no action sheet.
        /// </summary>
        private async void ExecuteContinueToForgotPasswordClickedCommand()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            await Application.Current.MainPage.Navigation.PushAsync(new ForgotPasswordPage(_ddliSelMobileCode?.Value, _txtMobileNo, null));
            UserDialogs.Instance.Loading().Hide();
            loading.Hide();
        }

        /// <summary>
        /// Shared final step for password, fingerprint and profile-update logins. It records the
        /// sync time, marks the introduction complete, stores member info, replaces the main page
        /// with the home tabs and registers the parent on the hub connection.
        /// </summary>
        public async Task DoLoginConfigurations()
        {
            IProgressDialog loading = UserDialogs.Instance.Loading(IxtaDexResources.on_process);
            DateTime localDate = DateTime.Now;
            // Local time is converted into the named zone before formatting, so the stored sync
            // time is in that zone rather than the device's zone.
            localDate = TimeZoneInfo.ConvertTime(localDate, TimeZoneInfo.FindSystemTimeZoneById("Arabian Standard Time"));

            // The invariant culture keeps the three-letter month name in English whatever the
            // device language is, giving two-digit day, month abbreviation, four-digit year and
            // 24-hour time.
            string MyInfoTime = localDate.ToString("dd-MMM-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            HelperMethod.SetValue(AppConstant.LAST_SYNC_TIME, MyInfoTime, AppConstant.STORED_STRING);
            // Introduction completion is recorded in both the key-value store and the ApiResponse
            // data store.
            HelperMethod.SetValue(AppConstant.APP_INTRODUCTION, AppConstant.APP_INTRODUCTION_COMPLETED, AppConstant.STORED_STRING);
            ApiResponse<List<string>> _appIntroduction = new ApiResponse<List<string>>();
            _appIntroduction.StoreData(AppConstant.APP_INTRODUCTION, new List<string> { AppConstant.APP_INTRODUCTION_COMPLETED });

            /***** Update on Member List *****************************************/
            MemberListWrapInfo objMemberListWrapInfo = new MemberListWrapInfo();
            // Stores the member entry with MemberCode from Session and MemberType 0 under
            // MEMBER_INFO.
            objMemberListWrapInfo.MemberId = Session.MemberCode;
            objMemberListWrapInfo.MemberType = 0;
            objMemberListWrapInfo.StoreData(AppConstant.MEMBER_INFO, objMemberListWrapInfo);

            KeepMember();
            // Replacing MainPage discards the whole login navigation stack, so Back from the home
            // tabs cannot return here.
            App.Current.MainPage = new NavigationPage(new HomeTabbedPage());
            // Invoked after the page swap with the token, parent code and corp code. If
            // InvokeAsync throws, the refresh flag reset and the spinner hides below do not run.
            await _connection.GetConnection().InvokeAsync("SaveParent", Session.AccessToken, Session.ParentCode, Session.CorpCode);
            AppConstant.IS_REFRESH_PAGE_LIST = 0;

            UserDialogs.Instance.Loading().Hide();
            loading.Hide();

        }
    }
}
