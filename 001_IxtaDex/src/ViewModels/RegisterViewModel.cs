/*
 * Backs the registration, contact-choice and sign-in screens. Bindable properties hold the form
 * input and its visual state, and the constructors turn each tap into a Command that calls a
 * private Execute method. Tapping SMS or email sets NotificationFlag, which the two continue
 * commands read to run either a mobile or an email existence check before moving to NewPinPage.
 * Account creation first validates the MobUser fields and the passwords. It then verifies a
 * reCaptcha token with the server, registers the user, stores the returned user id and token, and
 * updates the profile with that token. Most flows show the UserDialogs loading mask at the start
 * and hide it on each exit, including in catch blocks that otherwise discard the exception.
 */
using Acr.UserDialogs;
using IxtaDex.DI;
using IxtaDex.Helpers;
using IxtaDex.Helpers.Api;
using IxtaDex.Models;
using IxtaDex.Shared;
using IxtaDex.Shared.Classes;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Views;
using IxtaDex.Views.OverlayPages;
using IxtaDex.Views.Onboarding;
using Plugin.Fingerprint;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.ViewModels
{
    public partial class RegisterViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the bindable properties below. Each setter assigns and then calls
        /// OnPropertyChanged with no equality check, so assigning the same value again still raises
        /// a notification.
        /// </summary>
        private string _countryCode;
        private string _mobileNo;
        private string _email;
        private string _notificationFlag;
        private bool _showNationalityList;
        private bool _showGenderList;
        private int _nationalityDownArrowRotation;
        private int _genderDownArrowRotation;
        private string _nationalityLbl;
        private string _nationality;
        private string _genderLbl;
        private string _gender;
        private string _password;
        private string _confirmPassword;
        private bool _showPassword;
        private bool _showConfirmPassword;
        private string _showPasswordImg;
        private string _showConfirmPasswordImg;
        private CountryModel _selectedCountry;
        private MobmUser _mobUser;
        private List<DropDownListItem> _listGender;
        private List<DropDownListItem> _listNationality;
        private DropDownListItem _ddliSelGender;
        private DropDownListItem _ddliSelNationality;
        private ReCaptcha _reCaptcha;
        private bool _isRememberMe;
        private string _rememberMeImg;

        #region Variables


        /// <summary>
        /// These four frame colours are auto-properties, so setting them raises no
        /// OnPropertyChanged, unlike the field-backed properties. The SMS and email pairs are
        /// always changed together, so only one frame carries the highlight colour at a time.
        /// </summary>
        public Color SmsFrameBackgroundColor { get; set; }
        public Color SmsFrameBorderColor { get; set; }

        public Color EmailFrameBackgroundColor { get; set; }
        public Color EmailFrameBorderColor { get; set; }

        /// <summary>
        /// Email, MobileNo and CountryCode hold the contact used for the PIN step and for
        /// LoginPage. The SMS branch of each continue command writes SelectedCountry.Code into
        /// CountryCode and a prefixed number into MobileNo before any server call.
        /// </summary>
        public string Email { get { return _email; } set { _email = value; OnPropertyChanged(); } }
        public string MobileNo { get { return _mobileNo; } set { _mobileNo = value; OnPropertyChanged(); } }
        public string CountryCode { get { return _countryCode; } set { _countryCode = value; OnPropertyChanged(); } }
        /// <summary>
        /// Compared with CommonConstants.SMS and CommonConstants.EMAIL. With any other value, both
        /// continue commands only show and hide the loading mask.
        /// </summary>
        public string NotificationFlag { get { return _notificationFlag; } set { _notificationFlag = value; OnPropertyChanged(); } }

        /// <summary>
        /// Each dropdown's visibility is paired with an arrow rotation: 90 while the list is shown,
        /// 0 while it is hidden. Opening one list through its tap command closes the other.
        /// </summary>
        public bool ShowNationalityList { get { return _showNationalityList; } set { _showNationalityList = value; OnPropertyChanged(); } }
        public bool ShowGenderList { get { return _showGenderList; } set { _showGenderList = value; OnPropertyChanged(); } }
        public int NationalityDownArrowRotation { get { return _nationalityDownArrowRotation; } set { _nationalityDownArrowRotation = value; OnPropertyChanged(); } }
        public int GenderDownArrowRotation { get { return _genderDownArrowRotation; } set { _genderDownArrowRotation = value; OnPropertyChanged(); } }

        public string NationalityLbl { get { return _nationalityLbl; } set { _nationalityLbl = value; OnPropertyChanged(); } }
        public string Nationality { get { return _nationality; } set { _nationality = value; OnPropertyChanged(); } }

        public string GenderLbl { get { return _genderLbl; } set { _genderLbl = value; OnPropertyChanged(); } }
        public string Gender { get { return _gender; } set { _gender = value; OnPropertyChanged(); } }

        public CountryModel SelectedCountry { get { return _selectedCountry; } set { _selectedCountry = value; OnPropertyChanged(); } }
        /// <summary>
        /// MobUser supplies the first and last name, ConPersonEmail and date of birth for
        /// registration. Its GenderId and Nationality are used only when no dropdown item has been
        /// picked.
        /// </summary>
        public MobmUser MobUser { get { return _mobUser; } set { _mobUser = value; OnPropertyChanged(); } }
        public List<DropDownListItem> ListGender { get { return _listGender; } set { _listGender = value; OnPropertyChanged(); } }
        public List<DropDownListItem> ListNationality { get { return _listNationality; } set { _listNationality = value; OnPropertyChanged(); } }
        /// <summary>
        /// When set, DdliSelGender.Value and DdliSelNationality.Value take precedence over the
        /// MobUser values in the registration request.
        /// </summary>
        public DropDownListItem DdliSelGender { get { return _ddliSelGender; } set { _ddliSelGender = value; OnPropertyChanged(); } }
        public DropDownListItem DdliSelNationality { get { return _ddliSelNationality; } set { _ddliSelNationality = value; OnPropertyChanged(); } }
        public string Password { get { return _password; } set { _password = value; OnPropertyChanged(); } }
        public string ConfirmPassword { get { return _confirmPassword; } set { _confirmPassword = value; OnPropertyChanged(); } }
        /// <summary>
        /// ShowPassword and ShowConfirmPassword are each paired with an eye image.
        /// ExecutePasswordEyeClickedCommand flips the flag and swaps the image together, so the
        /// pair always stays in step.
        /// </summary>
        public bool ShowPassword { get { return _showPassword; } set { _showPassword = value; OnPropertyChanged(); } }
        public bool ShowConfirmPassword { get { return _showConfirmPassword; } set { _showConfirmPassword = value; OnPropertyChanged(); } }
        public string ShowPasswordImg { get { return _showPasswordImg; } set { _showPasswordImg = value; OnPropertyChanged(); } }
        public string ShowConfirmPasswordImg { get { return _showConfirmPasswordImg; } set { _showConfirmPasswordImg = value; OnPropertyChanged(); } }
        /// <summary>
        /// Each CallReCaptchaService call replaces this object. IsValid records the outcome of the
        /// most recent server check.
        /// </summary>
        public ReCaptcha reCaptcha { get { return _reCaptcha; } set { _reCaptcha = value; OnPropertyChanged(); } }
        /// <summary>
        /// IsRememberMe gates account creation. RememberMeImg is kept in step with it only by
        /// ExecuteRememberMeCheckedCommand and the constructors.
        /// </summary>
        public bool IsRememberMe { get { return _isRememberMe; } set { _isRememberMe = value; OnPropertyChanged(); } }
        public string RememberMeImg { get { return _rememberMeImg; } set { _rememberMeImg = value; OnPropertyChanged(); } }

        #endregion

        #region Constructor      
        /// <summary>
        /// Default constructor. It builds the form from Settings and creates every command; the
        /// pageType argument is not read.
        /// </summary>
        public RegisterViewModel(string pageType = null)
        {
            this.SelectedCountry = new CountryModel();

            // The country is the entry in App.listAllCountryModel whose Code equals
            // Settings.OwnerCountryCode. SingleOrDefault leaves Name and Code null when no entry
            // matches, and throws InvalidOperationException when more than one entry matches.
            this.SelectedCountry.Name = App.listAllCountryModel.Where(x => x.Code == Settings.OwnerCountryCode).Select(x => x.Name).SingleOrDefault();
            this.SelectedCountry.Code = App.listAllCountryModel.Where(x => x.Code == Settings.OwnerCountryCode).Select(x => x.Code).SingleOrDefault();
            // The flag image path comes from CommonMethods.TwoLetterISOCode of the same owner
            // country code. The flag is always sized 50 by 32.
            this.SelectedCountry.ImagePath = CommonMethods.TwoLetterISOCode(Settings.OwnerCountryCode);
            this.SelectedCountry.ImageWidth = "50";
            this.SelectedCountry.ImageHeight = "32";
            this.SelectedCountry.IsSelected = false;

            this.MobUser = new MobmUser();
            this.SmsFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

            this.EmailFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

            // NotificationFlag starts from the stored Settings value. Both frames stay in the
            // unselected colours here, whatever that value is.
            this.NotificationFlag = Settings.NotificationFlag;

            this.SelectedCountry.ImagePath = CommonMethods.TwoLetterISOCode(Settings.OwnerCountryCode);
            this.SelectedCountry.ImageWidth = "50";
            this.SelectedCountry.ImageHeight = "32";
            this.SelectedCountry.IsSelected = false;

            // Initial dropdown state: the nationality list is open with its arrow at 90 and the
            // gender list is closed at 0, so only one list is open at a time.
            this.ShowNationalityList = true;
            this.ShowGenderList = false;

            this.NationalityDownArrowRotation = 90;
            this.GenderDownArrowRotation = 0;

            this.NationalityLbl = CommonMethods.GetResourcseValue("tvw_nationality");

            this.GenderLbl = CommonMethods.GetResourcseValue("tvw_gender");

            // Nationality and Gender start as prompt texts from resources. The selection commands
            // replace them with the chosen item's Text.
            Nationality = CommonMethods.GetResourcseValue("select_your_nationality");

            Gender = CommonMethods.GetResourcseValue("select_your_gender");

            // Both password fields start with the flag set to true and the open-eye image.
            this.ShowPassword = true;
            this.ShowConfirmPassword = true;
            this.ShowPasswordImg = ImagePath.PASSWORD_EYE_OPEN;
            this.ShowConfirmPasswordImg = ImagePath.PASSWORD_EYE_OPEN;

            // IsRememberMe has not been assigned yet and is false, so this always picks
            // CHECKBOX_UNCHECKED.
            this.RememberMeImg = (this.IsRememberMe == true) ? ImagePath.CHECKBOX_CHECKED : ImagePath.CHECKBOX_UNCHECKED;

            // Every command is created here. The three selection commands cast their parameter
            // with as, so a parameter of any other type reaches the Execute method as null.
            LoginButtonClickCommand = new Command(ExecuteLoginButtonClickCommand);
            RegisterButtonClickCommand = new Command(ExecuteRegisterButtonClickCommand);
            SmsTappedCommand = new Command(ExecuteSmsTappedCommand);
            EmailTappedCommand = new Command(ExecuteEmailTappedCommand);
            ContinueButtonCommand = new Command(ExecuteContinueButtonCommand);
            ContinueToOtpButtonCommand = new Command(ExecuteContinueToOtpButtonCommand);
            CountryCodeTapped = new Command(ExecuteCountryCodeTapped);
            CountryCodeSelectedCommand = new Command((country) => ExecuteCountryCodeSelectedCommand(country as CountryModel));
            PasswordEyeClickedCommand = new Command<string>(ExecutePasswordEyeClickedCommand);
            CreateAccountClickedCommand = new Command(ExecuteCreateAccountClickedCommand);
            ViewNationalityTapCommand = new Command(ExecuteViewNationalityTapCommand);
            NationalitySelectedCommand = new Command((param) => ExecuteNationalitySelectedCommand(param as DropDownListItem));
            ViewGenderTapCommand = new Command(ExecuteViewGenderTapCommand);
            GenderSelectedCommand = new Command((param) => ExecuteGenderSelectedCommand(param as DropDownListItem));
            RememberMeCheckedCommand = new Command(ExecuteRememberMeCheckedCommand);
            GoToLoginClickedCommand = new Command(ExecuteGoToLoginClickedCommand);
            SkipClickedCommand = new Command(ExecuteSkipClickedCommand);
            GotoFingerPrintCommand = new Command(ExecuteGotoFingerPrintCommand);

            // reCaptcha starts as an empty ReCaptcha; each verification replaces it.
            reCaptcha = new ReCaptcha();
        }

        /// <summary>
        /// Constructor for Invite user for Ownership
        /// </summary>
        /// <param name="countryCode"></param>
        /// <param name="phoneNo"></param>
        /// <param name="email"></param>
        public RegisterViewModel(string countryCode, string phoneNo, string email)
        {
            // On the invite path, Code is taken from the countryCode argument as given, even when
            // App.listAllCountryModel has no matching entry; in that case Name is null.
            // SingleOrDefault still throws when more than one entry shares the code.
            SelectedCountry = new CountryModel();
            SelectedCountry.Name = App.listAllCountryModel.Where(x => (x.Code == countryCode)).Select(x => x.Name).SingleOrDefault();
            SelectedCountry.Code = countryCode;
            SelectedCountry.ImagePath = CommonMethods.TwoLetterISOCode(countryCode);
            SelectedCountry.ImageWidth = "50";
            SelectedCountry.ImageHeight = "32";
            SelectedCountry.IsSelected = false;

            // From here to the RememberMeImg assignment, the default state matches the other
            // constructor.
            this.MobUser = new MobmUser();
            this.SmsFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

            this.EmailFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

            this.NotificationFlag = Settings.NotificationFlag;

            this.ShowNationalityList = true;
            this.ShowGenderList = false;

            this.NationalityDownArrowRotation = 90;
            this.GenderDownArrowRotation = 0;

            this.NationalityLbl = CommonMethods.GetResourcseValue("tvw_nationality");

            this.GenderLbl = CommonMethods.GetResourcseValue("tvw_gender");

            Nationality = CommonMethods.GetResourcseValue("select_your_nationality");

            Gender = CommonMethods.GetResourcseValue("select_your_gender");

            this.ShowPassword = true;
            this.ShowConfirmPassword = true;
            this.ShowPasswordImg = ImagePath.PASSWORD_EYE_OPEN;
            this.ShowConfirmPasswordImg = ImagePath.PASSWORD_EYE_OPEN;

            this.RememberMeImg = (this.IsRememberMe == true) ? ImagePath.CHECKBOX_CHECKED : ImagePath.CHECKBOX_UNCHECKED;

            //assiging the value from invite user
            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("auto_login"), MaskType.Black);
            // The loading mask shown just above stays up until ExecuteLoginButtonClickCommand
            // hides it, which it does on every path, including its catch.
            this.CountryCode = countryCode;
            this.MobileNo = phoneNo;
            this.Email = email;

            if (!String.IsNullOrEmpty(this.CountryCode) && !String.IsNullOrEmpty(this.MobileNo))
            {
                this.NotificationFlag = CommonConstants.SMS;

                this.SmsFrameBackgroundColor = Color.FromHex("#FF9507");
                this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

                this.EmailFrameBackgroundColor = Color.FromHex("#FFFFFF");
                this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");
            }
            else if (!String.IsNullOrEmpty(this.Email))
            {
                this.NotificationFlag = CommonConstants.EMAIL;

                this.EmailFrameBackgroundColor = Color.FromHex("#FF9507");
                this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

                this.SmsFrameBackgroundColor = Color.FromHex("#FFFFFF");
                this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");
            }
            //redirect to login page
            ExecuteLoginButtonClickCommand();

            // ExecuteLoginButtonClickCommand is async void and was started just above without
            // awaiting. The constructor therefore reaches this line and returns while the
            // reCaptcha check and the navigation are still pending. This is the only command
            // assigned in this constructor; the other command properties stay null for an instance
            // built this way.
            LoginButtonClickCommand = new Command(ExecuteLoginButtonClickCommand);
        }

        #endregion

        #region Commands

        public ICommand LoginButtonClickCommand { get; private set; }
        public ICommand RegisterButtonClickCommand { get; private set; }
        public ICommand SmsTappedCommand { get; private set; }
        public ICommand EmailTappedCommand { get; private set; }
        
        public ICommand ContinueButtonCommand { get; private set; }
        public ICommand ContinueToOtpButtonCommand { get; private set; }
        public ICommand CountryCodeTapped { set; get; }
        public ICommand CountryCodeSelectedCommand { set; get; }
        public ICommand PasswordEyeClickedCommand { set; get; }
        public ICommand CreateAccountClickedCommand { set; get; }
        public ICommand ViewNationalityTapCommand { set; get; }
        public ICommand NationalitySelectedCommand { set; get; }
        public ICommand ViewGenderTapCommand { set; get; }

        public ICommand GenderSelectedCommand { set; get; }

        public ICommand RememberMeCheckedCommand { private set; get; }
        public ICommand GoToLoginClickedCommand { private set; get; }
        public ICommand SkipClickedCommand { private set; get; }
        public ICommand GotoFingerPrintCommand { private set; get; }

        #endregion

        #region Methods
        /// <summary>
        /// Gets a reCaptcha token and checks it with the server, then replaces the current modal
        /// page with a LoginPage carrying CountryCode, MobileNo and Email. If the HTTP status is
        /// successful but the body reports success false, it sets IsValid to false, shows a toast
        /// and stays on the page. If the HTTP status is not successful, it still marks IsValid true
        /// and navigates. Any exception only hides the mask.
        /// </summary>
        private async void ExecuteLoginButtonClickCommand()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("auto_login"), MaskType.Black);

                reCaptcha = await CallReCaptchaService();

                // reCaptcha must be assigned first, because the token is read back from the
                // property.
                HttpResponseMessage response = await new ServiceIxtaDex().CheckTokenRecaptcha(this.reCaptcha.ResponseToken);

                if (response.IsSuccessStatusCode)
                {
                    reCaptcha.IsValid = true;

                    string resultString = await response.Content.ReadAsStringAsync();
                    ReCaptchaPostModel captchaResult = new ReCaptchaPostModel();
                    // Only the success field of the deserialized ReCaptchaPostModel decides the
                    // outcome. The object created on the line above is replaced here straight
                    // away.
                    captchaResult = API.Deserialize<ReCaptchaPostModel>(resultString);

                    if (captchaResult.success == true)
                    {
                        // Popping before pushing makes the LoginPage take the place of the current
                        // modal instead of stacking on top of it.
                        await Application.Current.MainPage.Navigation.PopModalAsync();

                        await Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage(this.CountryCode, this.MobileNo, this.Email));
                    }
                    else
                    {
                        reCaptcha.IsValid = false;

                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("recaptcha_error"));
                    }
                }
                else
                {
                    reCaptcha.IsValid = true;

                    await Application.Current.MainPage.Navigation.PopModalAsync();

                    await Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage(this.CountryCode, this.MobileNo, this.Email));
                }

                // This final HideLoading runs after every branch. The failure branch has already
                // hidden the mask before its toast.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        private void ExecuteRegisterButtonClickCommand()
        {
            this.IsBusy = true;
            this.IsBusy = false;
        }

        /// <summary>
        /// Selecting SMS paints the SMS frame with the highlight colour and resets the email frame
        /// to the plain colour. The border colour is the same in both states, so only the
        /// background changes.
        /// </summary>
        private void ExecuteSmsTappedCommand()
        {
            this.NotificationFlag = CommonConstants.SMS;

            this.SmsFrameBackgroundColor = Color.FromHex("#FF9507");
            this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

            this.EmailFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

        }

        /// <summary>
        /// Mirror of ExecuteSmsTappedCommand: the email frame gets the highlight colour and the SMS
        /// frame is reset.
        /// </summary>
        private void ExecuteEmailTappedCommand()
        {
            this.NotificationFlag = CommonConstants.EMAIL;

            this.EmailFrameBackgroundColor = Color.FromHex("#FF9507");
            this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

            this.SmsFrameBackgroundColor = Color.FromHex("#FFFFFF");
            this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

        }

        /// <summary>
        /// Checks that the chosen contact exists on the server, then swaps the current page for a
        /// NewPinPage. The page is given 3, the flag and a MobmUser holding Stkmno and Email. Only
        /// HttpCode 200 moves on; any other code shows the default error alert and stays on the
        /// page.
        /// </summary>
        private async void ExecuteContinueButtonCommand()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);

                if (NotificationFlag == CommonConstants.SMS)
                {
                    // SelectedCountry.Code is prepended and the result is written back into
                    // MobileNo. For example, Code "44" and MobileNo "7700900123" become
                    // "447700900123", and that combined value is what IsMobileExist and NewPinPage
                    // receive.
                    this.CountryCode = this.SelectedCountry.Code;
                    this.MobileNo = this.CountryCode + this.MobileNo;

                    ApiResponse<string> result = await new ServiceIxtaDex().IsMobileExist(this.MobileNo);

                    if (result.HttpCode == 200)
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();

                        await Application.Current.MainPage.Navigation.PushAsync(new NewPinPage(3, this.NotificationFlag, new MobmUser { Stkmno = this.MobileNo, Email = this.Email }));
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                    }
                }
                else if (NotificationFlag == CommonConstants.EMAIL)
                {
                    // The email checks run in order and the first failure wins: an empty Email
                    // shows please_enter_email. An Email equal to CommonConstants.EMAIL skips the
                    // format check. Otherwise a failed regex shows please_enter_valid_email. The
                    // regex result is computed before the emptiness check.
                    CommonRegex regex = new CommonRegex();
                    bool isEmailValid = regex.CheckEmailRegex(this.Email);

                    if (string.IsNullOrEmpty(this.Email))
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("please_enter_email"), CommonConstants.ERROR);
                    }
                    else if (this.Email != CommonConstants.EMAIL && !isEmailValid)
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("please_enter_valid_email"), CommonConstants.ERROR);
                    }
                    else
                    {
                        ApiResponse<string> result = await new ServiceIxtaDex().IsEmailExist(this.Email);

                        if (result.HttpCode == 200)
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();

                            // On the email path, MobileNo is passed as it stands in the field,
                            // without the country prefix the SMS path adds.
                            await Application.Current.MainPage.Navigation.PushAsync(new NewPinPage(3, this.NotificationFlag, new MobmUser { Stkmno = this.MobileNo, Email = this.Email }));
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();

                            UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                        }
                    }
                }

                // Runs after every branch. Error branches hide the mask before their alert, so the
                // alert appears without the mask.
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Same flow as ExecuteContinueButtonCommand. The only difference is that NewPinPage
        /// receives 2 instead of 3 as its first argument.
        /// </summary>
        private async void ExecuteContinueToOtpButtonCommand()
        {
            try
            {
                UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);

                if (NotificationFlag == CommonConstants.SMS)
                {
                    this.CountryCode = this.SelectedCountry.Code;
                    // As in the other continue command, the prefixed number is written back into
                    // MobileNo before the existence check.
                    this.MobileNo = this.CountryCode + this.MobileNo;

                    ApiResponse<string> result = await new ServiceIxtaDex().IsMobileExist(this.MobileNo);

                    if (result.HttpCode == 200)
                    {
                        await Application.Current.MainPage.Navigation.PopAsync();
                        await Application.Current.MainPage.Navigation.PushAsync(new NewPinPage(2, this.NotificationFlag, new MobmUser { Stkmno = this.MobileNo, Email = this.Email }));
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                    }
                }
                else if (NotificationFlag == CommonConstants.EMAIL)
                {
                    CommonRegex regex = new CommonRegex();
                    bool isEmailValid = regex.CheckEmailRegex(this.Email);

                    if (string.IsNullOrEmpty(this.Email))
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("please_enter_email"), CommonConstants.ERROR);
                    }
                    else if (this.Email != CommonConstants.EMAIL && !isEmailValid)
                    {
                        UserDialogs.Instance.HideLoading();

                        UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("please_enter_valid_email"), CommonConstants.ERROR);
                    }
                    else
                    {
                        ApiResponse<string> result = await new ServiceIxtaDex().IsEmailExist(this.Email);

                        if (result.HttpCode == 200)
                        {
                            await Application.Current.MainPage.Navigation.PopAsync();

                            await Application.Current.MainPage.Navigation.PushAsync(new NewPinPage(2, this.NotificationFlag, new MobmUser { Stkmno = this.MobileNo, Email = this.Email }));
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();

                            UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                        }
                    }
                }

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Copies each field into the existing SelectedCountry object instead of replacing it, so
        /// the SelectedCountry setter and its notification are not triggered here. A null selection
        /// leaves the current country unchanged.
        /// </summary>
        private void ExecuteCountryCodeSelectedCommand(CountryModel countryModel)
        {
            if (countryModel != null)
            {
                this.SelectedCountry.Name = countryModel.Name;
                this.SelectedCountry.Code = countryModel.Code;
                this.SelectedCountry.ImagePath = countryModel.ImagePath;
                this.SelectedCountry.ImageWidth = countryModel.ImageWidth;
                this.SelectedCountry.ImageHeight = countryModel.ImageHeight;
                this.SelectedCountry.IsSelected = countryModel.IsSelected;
                this.SelectedCountry.ShowBottomBLine = countryModel.ShowBottomBLine;
            }
        }

        /// <summary>
        /// Opens CountriesPage as a popup through Rg.Plugins.Popup and passes
        /// ExecuteCountryCodeSelectedCommand as its callback, so the popup writes the chosen
        /// country back into SelectedCountry. A failure to open it only hides the mask.
        /// </summary>
        private async void ExecuteCountryCodeTapped()
        {
            try
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new CountriesPage(ExecuteCountryCodeSelectedCommand));
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// The parameter chooses which field to toggle, and any value other than the two constants
        /// does nothing. The image is set from the old flag before the flag flips. From the initial
        /// state, the first tap on PASSWORD gives PASSWORD_EYE_CLOSE with ShowPassword false, and a
        /// second tap restores the open eye and true.
        /// </summary>
        private void ExecutePasswordEyeClickedCommand(string param)
        {
            if (param == CommonConstants.PASSWORD)
            {
                if (this.ShowPassword)
                {
                    this.ShowPasswordImg = ImagePath.PASSWORD_EYE_CLOSE;
                }
                else
                {
                    this.ShowPasswordImg = ImagePath.PASSWORD_EYE_OPEN;
                }
                this.ShowPassword = !this.ShowPassword;
            }
            else if (param == CommonConstants.CONFIRM_PASSWORD)
            {
                if (this.ShowConfirmPassword)
                {
                    this.ShowConfirmPasswordImg = ImagePath.PASSWORD_EYE_CLOSE;
                }
                else
                {
                    this.ShowConfirmPasswordImg = ImagePath.PASSWORD_EYE_OPEN;
                }
                this.ShowConfirmPassword = !this.ShowConfirmPassword;
            }
        }        
      
        /// <summary>
        /// Creates the account once the terms box is ticked. It validates the form, verifies
        /// reCaptcha, calls RegisterUser with the device type, and on HttpCode 200 continues to
        /// fingerprint setup or to the login page. A 401 shows the server message; any other code
        /// shows the default error. All exceptions are swallowed after hiding the mask.
        /// </summary>
        private async void ExecuteCreateAccountClickedCommand()
        {
            try
            {
                if (this.IsRememberMe == false)
                {
                    // Rejected before the loading mask is shown, using hard-coded English text
                    // rather than a resource string.
                    await Application.Current.MainPage.DisplayAlert(CommonConstants.ERROR, "Please accept the terms and conditions! ", CommonConstants.OK);
                }
                else
                {

                    UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);

                    // Validation follows the order of the branches below, and the first failure
                    // shows a toast and stops. isEmailValid is computed up front from
                    // ConPersonEmail but is only consulted after the emptiness check.
                    CommonRegex regex = new CommonRegex();
                    bool isEmailValid = regex.CheckEmailRegex(this.MobUser.ConPersonEmail);

                    if (string.IsNullOrEmpty(this.MobUser.FirstName))
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("first_name_required"));
                    }
                    else if (string.IsNullOrEmpty(this.MobUser.LastName))
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("last_name_required"));
                    }
                    else if (string.IsNullOrEmpty(this.MobUser.ConPersonEmail))
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("email_required"));
                    }
                    else if (!isEmailValid)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("not_valid_email"));
                    }
                    else if (string.IsNullOrEmpty(this.MobUser.GenderId) && this.DdliSelGender == null)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("gender_empty_msg"));
                    }
                    else if (string.IsNullOrEmpty(this.Password))
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_empty_msg"));
                    }
                    else if (this.Password.Length < 8)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_minimum_character_msg"));
                    }
                    else if (this.Password != this.ConfirmPassword)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_mismatch_msg"));
                    }
                    else if (string.IsNullOrEmpty(this.Nationality))
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("nationality_empty_msg"));
                    }
                    else if (this.IsRememberMe == false)
                    {
                        UserDialogs.Instance.HideLoading();
                        UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("please_accept_terms_msg"));
                    }
                    else
                    {
                        // Runs only after every field check has passed, so a failed form never
                        // fetches a token.
                        reCaptcha = await CallReCaptchaService();

                        HttpResponseMessage response = await new ServiceIxtaDex().CheckTokenRecaptcha(this.reCaptcha.ResponseToken);

                        if (response.IsSuccessStatusCode)
                        {
                            reCaptcha.IsValid = true;

                            string resultString = await response.Content.ReadAsStringAsync();
                            ReCaptchaPostModel captchaResult = new ReCaptchaPostModel();
                            captchaResult = API.Deserialize<ReCaptchaPostModel>(resultString);

                            if (captchaResult.success == true)
                            {
                                // Both PhoneCountryCode and OwnerCountryCode come from
                                // SelectedCountry.Code. MobileNo is sent exactly as currently
                                // held, with no prefix added here.
                                ReqRegisterUser objReqRegisterUser = new ReqRegisterUser();

                                objReqRegisterUser.MobileNo = this.MobileNo;
                                objReqRegisterUser.OwnerCountryCode = this.SelectedCountry.Code;
                                objReqRegisterUser.FirstName = this.MobUser.FirstName;
                                objReqRegisterUser.LastName = this.MobUser.LastName;
                                objReqRegisterUser.DateOfBirth = this.MobUser.DateOfBirth;
                                // Precedence: a picked dropdown item wins. For example, if
                                // DdliSelGender.Value is "2" and MobUser.GenderId is "1", the
                                // request carries "2"; with no item picked it carries "1".
                                // Nationality follows the same rule.
                                objReqRegisterUser.Gender = this.DdliSelGender != null ? DdliSelGender.Value : this.MobUser.GenderId;
                                objReqRegisterUser.PhoneCountryCode = this.SelectedCountry.Code;
                                objReqRegisterUser.Email = this.MobUser.ConPersonEmail;
                                objReqRegisterUser.Password = this.Password;
                                objReqRegisterUser.Nationality = this.DdliSelNationality != null ? DdliSelNationality.Value : this.MobUser.Nationality;

                                // The device type is DEVICE_IOS only when Settings.IosId equals
                                // CommonConstants.IOS_ID; any other value, including null, sends
                                // DEVICE_ANDROID.
                                ApiResponse<RespRegister> result = await new ServiceIxtaDex().RegisterUser(objReqRegisterUser, (Settings.IosId != CommonConstants.IOS_ID) ? CommonConstants.DEVICE_ANDROID : CommonConstants.DEVICE_IOS);

                                if (result.HttpCode == 200)
                                {
                                    // UserId and the token must be stored before
                                    // UpdateProfileAsync, because that method reads
                                    // Settings.UserId and this same resource key.
                                    Settings.UserId = result.Data.MobUser.UserId;
                                    Application.Current.MainPage.Resources[CommonConstants.KEY_JWT_KEY] = new StringResource { Value = result.Data.MobUser.AuthToken };
                                    ReqProfileUpdate user = new ReqProfileUpdate()
                                    {
                                        Gender = DdliSelGender != null ? DdliSelGender.Value : this.MobUser.GenderId
                                    };
                                    // The profile update sends only the Gender, chosen by the same
                                    // precedence as the registration request.
                                    await UpdateProfileAsync(user);
                                    System.Diagnostics.Debug.WriteLine("Response-OTP  : " + result.ToString());
                                    // The Alert is not awaited, so the fingerprint check and
                                    // navigation run while it is on screen.
                                    UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("register_sucess_msg"), CommonConstants.SUCCESS);
                                    // If a fingerprint sensor is available, FingerPrintSettingPage
                                    // replaces the current page. Otherwise
                                    // ExecuteSkipClickedCommand, which is async void and not
                                    // awaited, goes to LoginPage. LoginType is set to "OTP" in
                                    // both cases.
                                    bool isAvaialble = await CrossFingerprint.Current.IsAvailableAsync();
                                    Settings.LoginType = "OTP";
                                    if (isAvaialble)
                                    {
                                        await Application.Current.MainPage.Navigation.PopAsync();

                                        await Application.Current.MainPage.Navigation.PushAsync(new FingerPrintSettingPage());
                                    }
                                    else
                                    {
                                        ExecuteSkipClickedCommand();
                                    }

                                    // The password fields are cleared after navigation has
                                    // started, so the values no longer sit in the view model.
                                    this.Password = "";
                                    this.ConfirmPassword = "";

                                    UserDialogs.Instance.HideLoading();
                                }
                                else if (result.HttpCode == 401)
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Alert(result.Message, CommonConstants.SUCCESS);
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();
                                    UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                                }
                            }
                            else
                            {
                                reCaptcha.IsValid = false;

                                UserDialogs.Instance.HideLoading();
                                UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("recaptcha_error"));
                            }
                        }
                        else
                        {
                            // Reached when the token check returns a non-success HTTP status.
                            // Registration still proceeds, but this branch neither stores UserId
                            // or the token nor calls UpdateProfileAsync.
                            reCaptcha.IsValid = true;

                            ReqRegisterUser objReqRegisterUser = new ReqRegisterUser();

                            objReqRegisterUser.MobileNo = this.MobileNo;
                            objReqRegisterUser.OwnerCountryCode = this.SelectedCountry.Code;
                            objReqRegisterUser.FirstName = this.MobUser.FirstName;
                            objReqRegisterUser.LastName = this.MobUser.LastName;
                            objReqRegisterUser.DateOfBirth = this.MobUser.DateOfBirth;
                            objReqRegisterUser.Gender = this.DdliSelGender != null ? DdliSelGender.Value : this.MobUser.GenderId;
                            objReqRegisterUser.PhoneCountryCode = this.SelectedCountry.Code;
                            objReqRegisterUser.Email = this.MobUser.ConPersonEmail;
                            objReqRegisterUser.Password = this.Password;
                            objReqRegisterUser.Nationality = this.DdliSelNationality != null ? DdliSelNationality.Value : this.MobUser.Nationality;

                            ApiResponse<RespRegister> result = await new ServiceIxtaDex().RegisterUser(objReqRegisterUser, (Settings.IosId != CommonConstants.IOS_ID) ? CommonConstants.DEVICE_ANDROID : CommonConstants.DEVICE_IOS);

                            if (result.HttpCode == 200)
                            {
                                System.Diagnostics.Debug.WriteLine("Response-OTP  : " + result.ToString());

                                UserDialogs.Instance.Alert(CommonMethods.GetResourcseValue("register_sucess_msg"), CommonConstants.SUCCESS);

                                bool isAvaialble = await CrossFingerprint.Current.IsAvailableAsync();

                                Settings.LoginType = "OTP";
                                if (isAvaialble)
                                {
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                    await Application.Current.MainPage.Navigation.PushAsync(new FingerPrintSettingPage());
                                }
                                else
                                {
                                    ExecuteSkipClickedCommand();
                                }

                                this.Password = "";
                                this.ConfirmPassword = "";

                                UserDialogs.Instance.HideLoading();
                            }
                            else if (result.HttpCode == 401)
                            {
                                UserDialogs.Instance.HideLoading();

                                UserDialogs.Instance.Alert(result.Message, CommonConstants.SUCCESS);
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();

                                UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
                            }
                        }
                    }
                }
                // Final hide for every path that did not throw, including the terms-rejection
                // path, which never showed the mask.
                UserDialogs.Instance.HideLoading();

            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Sends the profile update with Settings.UserId and the StringResource stored under
        /// KEY_JWT_KEY. The as cast yields null if that resource is not a StringResource. HttpCode
        /// 200 is only logged, 401 shows the server message, 500 shows the default error, and other
        /// codes show nothing. The mask is hidden at the end on every path that does not throw;
        /// exceptions reach the caller's catch.
        /// </summary>
        private async Task UpdateProfileAsync(ReqProfileUpdate user)
        {
            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);
            ApiResponse<long> result = await new ServiceIxtaDex().UpdateProfile(Settings.UserId, user, Application.Current.MainPage.Resources[CommonConstants.KEY_JWT_KEY] as StringResource);
            if (result.HttpCode == 200)
            {
                System.Diagnostics.Debug.WriteLine("Response-OTP  : " + result.ToString());
            }
            else if (result.HttpCode == 401)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(result.Message, CommonConstants.SUCCESS);
            }
            else if (result.HttpCode == 500)
            {
                UserDialogs.Instance.HideLoading();
                UserDialogs.Instance.Alert(CommonConstants.DEFAULT_ERROR_MESSAGE, CommonConstants.ERROR);
            }
            UserDialogs.Instance.HideLoading();
        }
        /// <summary>
        /// Toggles the nationality list. Opening it sets its arrow to 90 and closes an open gender
        /// list. Closing it leaves the gender list as it is.
        /// </summary>
        private void ExecuteViewNationalityTapCommand()
        {
            this.ShowNationalityList = !this.ShowNationalityList;
            if (this.ShowNationalityList)
            {
                this.NationalityDownArrowRotation = 90;

                if (this.ShowGenderList == true)
                {
                    this.ShowGenderList = false;
                    this.GenderDownArrowRotation = 0;
                }
            }
            else
            {
                this.NationalityDownArrowRotation = 0;
            }
        }

        /// <summary>
        /// Stores both the display Text and the item itself; the item's Value is what registration
        /// later sends. Flipping the visibility after a pick normally closes the list. A null item
        /// throws inside the try and only hides the mask, leaving the previous choice.
        /// </summary>
        private void ExecuteNationalitySelectedCommand(DropDownListItem item)
        {
            try
            {
                this.Nationality = item.Text;
                this.DdliSelNationality = item;

                this.ShowNationalityList = !this.ShowNationalityList;
                if (this.ShowNationalityList)
                {
                    this.NationalityDownArrowRotation = 90;
                }
                else
                {
                    this.NationalityDownArrowRotation = 0;
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Mirror of the nationality tap: opening the gender list rotates its arrow to 90 and
        /// closes an open nationality list.
        /// </summary>
        private void ExecuteViewGenderTapCommand()
        {
            this.ShowGenderList = !this.ShowGenderList;
            if (this.ShowGenderList)
            {
                this.GenderDownArrowRotation = 90;

                if (this.ShowNationalityList == true)
                {
                    this.ShowNationalityList = false;
                    this.NationalityDownArrowRotation = 0;
                }
            }
            else
            {
                this.GenderDownArrowRotation = 0;
            }
        }

        /// <summary>
        /// Same as the nationality selection, but without a try block, so a null item throws out of
        /// the command handler.
        /// </summary>
        private void ExecuteGenderSelectedCommand(DropDownListItem item)
        {
            this.Gender = item.Text;
            this.DdliSelGender = item;

            this.ShowGenderList = !this.ShowGenderList;
            if (this.ShowGenderList)
            {
                this.GenderDownArrowRotation = 90;
            }
            else
            {
                this.GenderDownArrowRotation = 0;
            }
        }

        /// <summary>
        /// The flag and the checkbox image are updated together so the image always matches
        /// IsRememberMe.
        /// </summary>
        private void ExecuteRememberMeCheckedCommand()
        {
            this.IsRememberMe = !this.IsRememberMe;
            this.RememberMeImg = (this.IsRememberMe == true) ? ImagePath.CHECKBOX_CHECKED : ImagePath.CHECKBOX_UNCHECKED;
        }

        /// <summary>
        /// Pushes a new modal LoginPage with no contact arguments, without removing the current
        /// page.
        /// </summary>
        private async void ExecuteGoToLoginClickedCommand()
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new LoginPage());
        }

        /// <summary>
        /// Replaces the current page in the navigation stack with a plain LoginPage, which is also
        /// the fallback after registration when no fingerprint sensor is available.
        /// </summary>
        private async void ExecuteSkipClickedCommand()
        {
            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);

            await Application.Current.MainPage.Navigation.PopAsync();

            await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
        }

        /// <summary>
        /// Runs biometric sign-in through the IAuthenticationService resolved from
        /// DependencyService. On success it selects SMS, applies the stored language and restarts
        /// navigation at SliderPage. On failure it shows the authentication_fail_msg alert.
        /// </summary>
        private  async void ExecuteGotoFingerPrintCommand()
        {
            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);

            var authService = DependencyService.Resolve<IAuthenticationService>();
            // Both flags are set on the shared service before BioLoginAsync is called, so that
            // call runs with these values.
            authService.BioLoginSkipSigninUser = true;
            authService.IsBioLogin = false;
            if (await authService.BioLoginAsync())
            {
                this.NotificationFlag = CommonConstants.SMS;

                this.SmsFrameBackgroundColor = Color.FromHex("#FF9507");
                this.SmsFrameBorderColor = Color.FromHex("#BEB8B7");

                this.EmailFrameBackgroundColor = Color.FromHex("#FFFFFF");
                this.EmailFrameBorderColor = Color.FromHex("#BEB8B7");

                UserDialogs.Instance.HideLoading();


                // The localization from Settings.SelectedLanguageVal is applied before SliderPage
                // is constructed.
                CommonMethods.SetLocalization(Settings.SelectedLanguageVal);

                // Assigning MainPage discards the whole current navigation stack, so back
                // navigation cannot return to the registration screens.
                Application.Current.MainPage = new NavigationPage(new SliderPage());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(CommonConstants.ERROR, CommonMethods.GetResourcseValue("authentication_fail_msg"), CommonMethods.GetResourcseValue("tvw_ok"));
            }

        }

        #endregion
    } 
}
