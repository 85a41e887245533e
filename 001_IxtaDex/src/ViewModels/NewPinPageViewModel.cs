/*
 * View model for a four-box OTP entry page. The constructor stores the page code and user, wires
 * the commands, and listens for timer messages. Continue joins the four pin strings into one code
 * and branches on PageCode: code 1 validates a login OTP and then logs in, code 3 hands the code
 * to the new-password flow, and any other value validates a sign-up OTP and registers the user.
 * Resend asks the server for a new OTP and clears the boxes. The number-pad commands edit the
 * inputString and displayText fields in place through NumberPadFormat.
 */
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using IxtaDex.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Net.Http;
using System.Threading.Tasks;
using IxtaDex.Properties;
using IxtaDex.Shared;
using IxtaDex.Views;

namespace IxtaDex.ViewModels
{
    public partial class NewPinPageViewModel : BaseViewModel
    {
        #region Properties
        public Color pin1FrameBorderColor { set; get; }
        public Color pin2FrameBorderColor { set; get; }
        public Color pin3FrameBorderColor { set; get; }
        public Color pin4FrameBorderColor { set; get; }
        public Color pin1FrameBackgroundColor { set; get; }
        public Color pin2FrameBackgroundColor { set; get; }
        public Color pin3FrameBackgroundColor { set; get; }
        public Color pin4FrameBackgroundColor { set; get; }
        public bool IsResendOtpYn { set; get; }
        public string Pin1 { set; get; }
        public string Pin2 { set; get; }
        public string Pin3 { set; get; }
        public string Pin4 { set; get; }
        public MobmUser mobuser { set; get; }
        public int PageCode { set; get; }
        public string InputString { protected set; get; }
        public string DisplayText { protected set; get; }
        public bool HasTimerCompleted { set; get; }
        private string inputString;
        private string displayText;
        private char[] specialChars;
        private bool is_resendotp_clicked = false;
        private string strpin1;
        private string strpin2;
        private string strpin3;
        private string strpin4;
        private MobmUser m_objuser;
        private int intPageCode; //pageCode 1 is for Login page , 2 is for SignUp page , 3 is for a new password
        private bool m_hastimercompleted;
        #endregion

        #region Constructor
        /// <summary>
        /// PageCode picks the branch taken later in ExecuteContinueButtonClickCommand, and mobuser
        /// supplies the phone number (Stkmno) for every server call made here.
        /// </summary>
        public NewPinPageViewModel(int pageCode, MobmUser user)
        {
            App.CurrentPagename = "NewPinPage";
            PageCode = pageCode;
            mobuser = user;
            AddCharCommand = new Command<string>(this.AddChar);
            DeleteCharCommand = new Command(this.DeleteChar);
            ContinueButtonClickCommand = new Command(this.ExecuteContinueButtonClickCommand);
            ResendOtpClickedCommand = new Command(this.ExecuteResendOtpClickedCommand);
            // The pins start as empty strings, so the Length checks in the continue handler have a
            // value to test before the user types anything.
            Pin1 = "";
            Pin2 = "";
            Pin3 = "";
            Pin4 = "";
            // The subscription is keyed on this view model. Every "STOP_TIMER" message copies its
            // bool payload into HasTimerCompleted.
            MessagingCenter.Subscribe<object, bool>(this, "STOP_TIMER", (sender, args) =>
            {
                HasTimerCompleted = args;
            });
        }

        #endregion

        #region commands
        public ICommand AddCharCommand { protected set; get; }
        public ICommand DeleteCharCommand { protected set; get; }
        public ICommand ResendOtpClickedCommand { private set; get; }
        public ICommand ContinueButtonClickCommand { private set; get; }
        public ICommand Pin1TextChangedCommand { private set; get; }
        public ICommand Pin1FocusedCommand { set; get; }
        public ICommand Pin2FocusedCommand { set; get; }
        public ICommand Pin3FocusedCommand { set; get; }
        public ICommand Pin4FocusedCommand { set; get; }

        #endregion

        #region Methods
        private async void ExecuteContinueButtonClickCommand()
        {
            // If any of the four boxes is empty, only the "enter OTP" alert is shown, with no
            // loading dialog and no server call.
            if (Pin1.Length == 0 || Pin1 == "" || Pin1 == null || Pin2.Length == 0 || Pin2 == "" || Pin2 == null ||
                Pin3.Length == 0 || Pin3 == "" || Pin3 == null || Pin4.Length == 0 || Pin4 == "" || Pin4 == null)
                await UserDialogs.Instance.AlertAsync(Resources.PleaseEnterOTP);
            else
            {
                // The loading overlay stays up for the whole branch below and is hidden explicitly
                // at the end, before the using block disposes it.
                using (var dialog = UserDialogs.Instance.Loading(Resources.pleasewait, null, null, true, MaskType.Black))
                {
                    if (PageCode == 1)
                    {
                        is_resendotp_clicked = false;
                        // The OTP is the four boxes joined in order, so "4", "0", "9", "1" becomes
                        // "4091".
                        string strotp = Pin1 + Pin2 + Pin3 + Pin4;
                        MobmUser objuser = new MobmUser();
                        objuser = await m_ExecuteValidateOTPOfLogin(mobuser, strotp);
                        // A null result from the login OTP check means the code was rejected.
                        if (objuser == null)
                            await UserDialogs.Instance.AlertAsync(Resources.OTPInvalid);
                        else
                        {
                            m_objuser = new MobmUser();
                            // The login call runs only after the OTP passes. A null user here is
                            // reported as an unknown phone number, and the page is popped.
                            m_objuser = await ExecuteLoginApi();
                            if (m_objuser == null)
                            {
                                await UserDialogs.Instance.AlertAsync(Resources.phone_not_exist);
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                // An empty Stkeerror means the login succeeded. Otherwise the
                                // server's error text is shown and the page is popped.
                                if (m_objuser.Stkeerror == "")
                                {
                                    // A flag of 1 sends the user on to OldPinPage. Any other value
                                    // completes the login here: the flag is set, the user is
                                    // stored under "LoginData", and a new NavigationPage root
                                    // replaces the whole back stack with HomePage.
                                    if (m_objuser.Intis2fauseryn == 1)
                                    {
                                        await Application.Current.MainPage.Navigation.PushAsync(new OldPinPage(m_objuser));

                                    }
                                    else
                                    {
                                        Settings.UserLoggedYn = true;
                                        Application.Current.Properties["LoginData"] = m_objuser;
                                        Application.Current.MainPage = new NavigationPage(new HomePage());
                                    }
                                }
                                else
                                {
                                    await UserDialogs.Instance.AlertAsync(m_objuser.Stkeerror);
                                    await Application.Current.MainPage.Navigation.PopAsync();
                                }
                            }
                        }

                    }
                    else if (PageCode == 3)
                        await m_ExecuteNewPasswordOtp(Pin1 + Pin2 + Pin3 + Pin4);
                    else
                    {
                        is_resendotp_clicked = false;
                        string strotp = Pin1 + Pin2 + Pin3 + Pin4;
                        ApiResponse<string> validateOtpResponse = new ApiResponse<string>();
                        // The OTP goes in the URL path, not a body: UrlValidateOtp + "/" + phone +
                        // "/" + "4091".
                        validateOtpResponse = await CallApiAsync<string>(Helpers.AppConstants.UrlValidateOtp + "/" + mobuser.Stkmno + "/" + strotp);
                        if (validateOtpResponse.IsSuccess)
                        {
                            string strusername = await m_ExecuteSingUpApi();
                            // The sign-up call returns "-1" on failure. Any other value is treated
                            // as the user name to welcome.
                            if (strusername == "-1")
                            {
                                Console.Write("else");
                                await UserDialogs.Instance.AlertAsync(Resources.phone_not_exist + " " + "Please register again",
                                    Resources.error);
                                await Application.Current.MainPage.Navigation.PopAsync();
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync(Resources.Welcome + " " + strusername, Resources.success);

                                // The logged-in flag and phone are saved before the two-second
                                // pause. The root then becomes LanguagePage, and the local
                                // mobuser, not a server response, is stored as "LoginData".
                                Settings.UserLoggedYn = true;
                                Settings.UserPhoneNumber = mobuser.Stkmno;

                                await Task.Delay(2000);
                                Application.Current.Properties["LoginData"] = mobuser;
                                Application.Current.MainPage = new NavigationPage(new LanguagePage());
                            }
                        }
                        else
                        {
                            Task.Delay(2000);
                            await UserDialogs.Instance.AlertAsync(Resources.OTPInvalid, Resources.error);
                        }

                    }
                    dialog.Hide();
                }
            }
        }
        /// <summary>
        /// Walks focus forward: if the second box is filled, it runs the focus commands for boxes
        /// 2, 3 and 4 in that order, otherwise only box 1's. These focus commands have public
        /// setters and are not assigned in this code, so their handlers come from whoever sets
        /// them.
        /// </summary>
        private async void ExecutePin1Focused(object value)
        {
            if (Pin2 != "" && Pin2 != null)
            {
                Pin2FocusedCommand.Execute("2");
                Pin3FocusedCommand.Execute("3");
                Pin4FocusedCommand.Execute("4");
            }
            else
                Pin1FocusedCommand.Execute("1");

            // Runs on the UI thread after a 50 ms pause. It finds the NewPinPage by its index in
            // the first page's navigation stack, which is index 1 for PageCode 1 and index 2
            // otherwise, so a different stack depth would pick or cast the wrong page.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(50);
                Page page;
                if (PageCode == 1)
                    page = Application.Current.MainPage.Navigation.NavigationStack[0].Navigation.NavigationStack[1];
                else
                    page = Application.Current.MainPage.Navigation.NavigationStack[0].Navigation.NavigationStack[2];
                var temp = (NewPinPage)page;
                // Continue is disabled for 1.5 seconds and then re-enabled, with colours taken
                // from app resources when those keys exist and from the Helpers.Colors hex values
                // when they don't.
                temp.btnContinue.IsEnabled = false;
                await Task.Delay(1500);
                temp.btnContinue.Background = App.Current.Resources.TryGetValue("ButtonEnableColor", out _) ? (Color)App.Current.Resources["ButtonEnableColor"] : Color.FromHex(Helpers.Colors.BtnEnableColor);
                temp.btnContinue.TextColor = App.Current.Resources.TryGetValue("btnTextColorEnableColor", out _) ? (Color)App.Current.Resources["btnTextColorEnableColor"] : Color.FromHex(Helpers.Colors.BtnTextColorEnableColor);
                temp.btnContinue.IsEnabled = true;
            });

        }
        /// <summary>
        /// Same forward cascade as box 1: if box 3 is filled, focus moves through 3 and then 4,
        /// otherwise box 2's focus command runs.
        /// </summary>
        private void ExecutePin2Focused(object value)
        {
            if (Pin3 != "" && Pin3 != null)
            {
                Pin3FocusedCommand.Execute("3");
                Pin4FocusedCommand.Execute("4");
            }
            else
                Pin2FocusedCommand.Execute("2");
        }
        /// <summary>
        /// If box 4 is filled, only its focus command runs, otherwise box 3's.
        /// </summary>
        private void ExecutePin3Focused(object value)
        {
            if (Pin4 != "" && Pin4 != null)
            {
                Pin4FocusedCommand.Execute("4");
            }
            else
                Pin3FocusedCommand.Execute("3");
        }
        /// <summary>
        /// The last box has nowhere further to go, so it always runs its own focus command.
        /// </summary>
        private void ExecutePin4Focused(object value)
        {
            Pin4FocusedCommand.Execute("4");
        }
        private async void ExecuteResendOtpClickedCommand()
        {
            // The request is sent as form pairs with the type fixed to "MOB_REGISTER", whatever
            // the PageCode.
            var m_arrParams = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("sPhone", mobuser.Stkmno),
                new KeyValuePair<string, string>("type","MOB_REGISTER")
            };


            using (var dialog = UserDialogs.Instance.Loading(Resources.pleasewait, null, null, true, MaskType.Black))
            {
                ApiResponse<string> sendOtpResponse = await CallApiAsync<string>(Helpers.AppConstants.UrlSendOtp, HttpMethod.Post, m_arrParams);
                if (!sendOtpResponse.IsSuccess)
                {
                    UserDialogs.Instance.AlertAsync(Resources.FailedToSendOtp, Resources.failure);
                    dialog.Hide();
                }
                else
                {
                    // After a successful resend, all four boxes are cleared so the new code is
                    // typed from scratch, and IsResendOtpYn records that a resend happened.
                    Pin1 = "";
                    Pin2 = "";
                    Pin3 = "";
                    Pin4 = "";
                    IsResendOtpYn = true;
                    dialog.Hide();
                }
            }
        }
        /// <summary>
        /// Running the continue command by hand gives pin changes the same checks and server flow
        /// as tapping Continue.
        /// </summary>
        void PinPropertyChanged()
        {
            ContinueButtonClickCommand.Execute(null);
        }
        #endregion

        #region Key stuffs
        /// <summary>
        /// FormatKeypadString updates both backing fields by ref. Copying them into the public
        /// properties afterwards keeps InputString and DisplayText equal to those fields.
        /// </summary>
        void AddChar(string key)
        {
            NumberPadFormat.FormatKeypadString(key, ref inputString, ref displayText);
            InputString = inputString;
            DisplayText = displayText;
        }
        /// <summary>
        /// The deletion is done by ref on the same backing fields, then the results are copied out
        /// exactly as in AddChar.
        /// </summary>
        void DeleteChar()
        {
            NumberPadFormat.FormatDeletion(ref inputString, ref displayText);
            InputString = inputString;
            DisplayText = displayText;
        }
        #endregion

    }
}
