/*
 * Runs the account flows of the app from its start against the local server: language, log-in by
 * password, fingerprint or OTP, forgot and new password, sign-up and the fingerprint offer. Each
 * test taps and types through the pages, then checks the server's users, tokens, captchas, hub
 * connections and outbox, the platform's output lines, and the app's static GlobalSettings,
 * Session and Settings. Those statics and the fake sensor's CrossFingerprint.Answer are shared
 * state, so the fingerprint tests reset the answer in finally. OTPs are read back from the sent
 * message text with OtpOf, and Wrong makes a different code from them. Mobile, FullMobile,
 * Password, PasswordBox, AddUser and LoggedIn come in through the using static of IxtaDexRun.
 */
extern alias IxtaDexApp;
using System.Text.RegularExpressions;
using Backend;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Forms;
using Xunit;
using static IxtaDexRun;
using GlobalSettings = IxtaDexApp::IxtaDex.GlobalSettings;
using Session = IxtaDexApp::IxtaDex.Helpers.Session;
using Settings = IxtaDexApp::IxtaDex.Helpers.Settings;

/// 001's account jobs (language, log in, fingerprint, OTP log-in, forgot password, sign-up, OTP check, new password,
/// fingerprint set-up), each from the app's start through its pages against the local server.
public class IxtaDexAccountJobsTests
{
    /// <summary>
    /// Each language change goes through the popup and Save, and is checked both in
    /// GlobalSettings.Language and in the main page's flow direction.
    /// </summary>
    [Fact]
    public void Language_popup_on_the_login_page_switches_to_arabic_right_to_left_and_back()
    {
        using var run = new IxtaDexRun();
        run.Tap("Skip");
        run.Tap("Language");
        Assert.Equal("LanguageSelectionPopup", run.Screen.Page.GetType().Name);
        run.Screen.Check("Arabic");
        run.Tap("Save");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        Assert.Equal("ar", GlobalSettings.Language);
        Assert.Equal(FlowDirection.RightToLeft, run.App.MainPage.FlowDirection);

        run.Tap("Language");
        run.Screen.Check("English");
        run.Tap("Save");
        Assert.Equal("en", GlobalSettings.Language);
        Assert.Equal(FlowDirection.LeftToRight, run.App.MainPage.FlowDirection);
    }

    [Fact]
    public void Log_in_with_mobile_and_password_joins_the_hub_and_remember_me_keeps_the_details()
    {
        // The user is added in the run's setup callback, before the app starts.
        using var run = new IxtaDexRun(server => AddUser(server));
        run.Tap("Skip");
        run.Tap("Login");
        // With nothing entered, the country code is checked before the password, and each missing
        // field raises its own toast.
        Assert.Contains("TOAST Please select your country code.", run.Platform.Output);

        run.PickKuwait();
        run.Type("Mobile number", Mobile);
        run.Tap("Login");
        Assert.Contains("TOAST Please enter your password.", run.Platform.Output);

        run.Type(PasswordBox, "Wrong1234");
        run.Tap("Login");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        // A wrong password keeps the app on the login page, and the server issues no token.
        Assert.Empty(run.Server.IxtaTokens);

        run.Type(PasswordBox, Password);
        run.Screen.Check("CheckBox");
        run.Tap("Login");
        Assert.Equal("HomeTabbedPage", ((NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
        // The session's access token is the key under which the server stored the token, and it
        // maps to the full number with its country code.
        Assert.Equal(FullMobile, run.Server.IxtaTokens[Session.AccessToken]);
        Assert.Equal(FullMobile, Session.ParentMobileNo);
        Assert.True(Settings.UserLoggedYn);                                     // the next start asks for the OTP
        Assert.Equal(FullMobile, Settings.UserPhoneNumber);
        // RunUntil keeps the platform running until the hub registers the session's parent code,
        // and the test fails if that never happens.
        Assert.True(run.Platform.RunUntil(() => run.Server.IxtaHubConnections.Values.Contains(Session.ParentCode)));
        // A successful log-in sends exactly one email to the account's address.
        Assert.Single(run.Server.Outbox.Sent, m => m.Kind == "EMAIL" && m.To == "ali@mail.example");

        // The login page shows the number and password again after log-out because Remember me was
        // checked.
        run.LogOut();
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        Assert.Contains(FullMobile, run.Shown);
        Assert.Contains($"{PasswordBox}: {Password}", run.Shown);
    }

    [Fact]
    public void Fingerprint_logs_in_with_the_stored_password_and_not_when_the_sensor_says_no()
    {
        using var run = LoggedIn();                                            // the password the fingerprint stands for
        run.LogOut();
        // The token count before the attempts lets the failed fingerprint be checked as issuing
        // nothing new.
        var tokens = run.Server.IxtaTokens.Count;
        try
        {
            run.PickKuwait();
            run.Type("Mobile number", Mobile);
            // Answer sets what the fake sensor returns. It is static, so finally resets it to null
            // for the other tests.
            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Failed;
            run.Tap("Biometric ID");
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
            Assert.Equal(tokens, run.Server.IxtaTokens.Count);

            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Succeeded;
            run.Tap("Biometric ID");
            Assert.Equal("HomeTabbedPage", ((NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
            Assert.Equal(FullMobile, run.Server.IxtaTokens[Session.AccessToken]);
        }
        finally { CrossFingerprint.Answer = null; }
    }

    [Fact]
    public void Quick_login_with_an_otp_sent_by_sms_refuses_a_wrong_one_and_resend_replaces_it()
    {
        using var run = new IxtaDexRun(server => AddUser(server));
        run.Tap("Skip");
        run.PickKuwait();
        run.Type("Mobile number", Mobile);
        run.Tap("Log in with OTP");
        // Assert.Single on the whole outbox: asking for the OTP sends exactly one message, and it
        // goes to the full number.
        var sms = Assert.Single(run.Server.Outbox.Sent);
        Assert.Equal(FullMobile, sms.To);
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);

        // Wrong changes the real code by one, so the check fails on the value and not on the
        // format.
        EnterOtp(run, Wrong(OtpOf(sms)));
        Assert.True(Saw(run, "ALERT The OTP is not valid."));
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);

        run.Tap("Resend code");
        // After Resend the newest message holds the code to use, and the earlier one no longer has
        // to work.
        var resent = run.Server.Outbox.Sent.Last();
        Assert.Equal(FullMobile, resent.To);
        EnterOtp(run, OtpOf(resent));
        Assert.Equal("HomePage", run.Screen.Page.GetType().Name);
        Assert.True(Settings.UserLoggedYn);
        // Only the final, correct OTP issues a token.
        Assert.Single(run.Server.IxtaTokens);
    }

    [Fact]
    public void Forgot_password_checks_the_number_is_registered_then_asks_for_the_otp_sent_to_it()
    {
        using var run = new IxtaDexRun(server => AddUser(server));
        run.Tap("Skip");
        run.Tap("Forgot password?");
        Assert.Equal("ForgotPasswordByMobile", run.Screen.Page.GetType().Name);
        run.PickKuwait();
        run.Type("Mobile number", Mobile);
        // NextAnswer chooses the option of the next action sheet in advance, so picking Email here
        // leads to the reset-link alert.
        Acr.UserDialogs.UserDialogs.NextAnswer = "Email";
        run.Tap("Select which contact details");
        Assert.True(Saw(run, "ALERT : A link to reset your password will be sent to your registered e-mail address."));
        Assert.Equal("ForgotPasswordPage", run.Screen.Page.GetType().Name);

        run.Tap("Via SMS");
        run.PickKuwait();
        // A number not on the server gets a generic error and the page does not change.
        run.Type("Mobile number", "50009999");
        run.Tap("Continue");
        Assert.Contains("ALERT Error: Something went wrong. Please try again.", run.Platform.Output);
        Assert.Equal("ForgotPasswordPage", run.Screen.Page.GetType().Name);

        run.Type("Mobile number", Mobile);
        run.Tap("Continue");
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);
        // Resend is tapped so that a fresh SMS can be read from the end of the outbox.
        run.Tap("Resend code");
        var sms = run.Server.Outbox.Sent.Last();
        Assert.Equal(FullMobile, sms.To);
        EnterOtp(run, Wrong(OtpOf(sms)));
        Assert.Contains("ALERT Error: The OTP is not valid.", run.Platform.Output);
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Sign_up_with_country_picker_captcha_and_create_account_then_log_in()
    {
        using var run = new IxtaDexRun();
        run.Tap("Skip");
        run.Tap("Sign up");
        Assert.Equal("RegisterPage", run.Screen.Page.GetType().Name);
        FillSignUp(run, "ali@mail.example", Mobile);
        run.Tap("Create account");
        // Without the terms box checked, Create account alerts and the server gets no user.
        Assert.True(Saw(run, "ALERT Error: Please accept the terms and conditions!"));
        Assert.Empty(run.Server.IxtaUsers);

        run.Screen.Check("CheckBox");
        run.Tap("Create account");
        Assert.Contains("ALERT Success: Your account has been created.", run.Platform.Output);
        // The server keys users by the full mobile number, and the fields entered on the form come
        // back on the stored user.
        var user = run.Server.IxtaUsers[FullMobile];
        Assert.Equal(("Ali", "Salem", "ali@mail.example", "M", "KW"), (user.FirstName, user.LastName, user.Email, user.Gender, user.Nationality));
        Assert.Empty(run.Server.IxtaCaptchas);                                   // the captcha token was verified and used
        Assert.Equal(user.UserId.ToString(), Settings.UserId);
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);               // no fingerprint sensor: straight to log in

        run.LogIn(Password);
        Assert.Equal("HomeTabbedPage", ((NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
    }

    [Fact]
    public void Known_user_at_start_gets_the_otp_check_empty_code_refused_resend_sends_one_continue_logs_in()
    {
        using var run = LoggedIn();
        // After a password log-in Settings.UserLoggedYn is set, so the restart opens the OTP page
        // instead of the login page.
        run.Restart();
        Assert.Equal("NewPinPage", run.Screen.Page.GetType().Name);
        run.Tap("Verify");
        Assert.True(Saw(run, "ALERT Please enter the OTP."));

        var tokens = run.Server.IxtaTokens.Count;
        run.Tap("Resend code");
        // A single SMS here shows that the earlier password log-in sent no SMS and that Resend
        // sent one.
        var sms = Assert.Single(run.Server.Outbox.Sent, m => m.Kind == "SMS");
        Assert.Equal(FullMobile, sms.To);
        EnterOtp(run, OtpOf(sms));
        Assert.Equal("HomePage", run.Screen.Page.GetType().Name);
        // The correct code adds exactly one token to those that existed before the resend.
        Assert.Equal(tokens + 1, run.Server.IxtaTokens.Count);
    }

    [Fact]
    public void New_password_after_the_forgot_password_otp_is_the_one_the_next_login_accepts()
    {
        using var run = new IxtaDexRun(server => AddUser(server));
        run.Tap("Skip");
        run.Tap("Forgot password?");
        run.PickKuwait();
        run.Type("Mobile number", Mobile);
        run.Tap("Continue");
        run.Tap("Via SMS");
        run.PickKuwait();
        run.Type("Mobile number", Mobile);
        run.Tap("Continue");
        run.Tap("Resend code");
        EnterOtp(run, OtpOf(run.Server.Outbox.Sent.Last()));
        Assert.Equal("NewPasswordPage", run.Screen.Page.GetType().Name);

        // Matching passwords shorter than 8 characters are refused with a toast before anything is
        // saved.
        run.Type("Password", "short");
        run.Type("Confirm password", "short");
        run.Tap("Continue");
        Assert.Contains("TOAST The password must have at least 8 characters.", run.Platform.Output);
        run.Type("Password", "NewSecret99");
        run.Type("Confirm password", "NewSecret99");
        run.Tap("Continue");
        Assert.Contains("ALERT Success: Your password has been changed.", run.Platform.Output);
        // After the change the app returns to ForgotPasswordByMobile, and one Back reaches the
        // login page.
        Assert.Equal("ForgotPasswordByMobile", run.Screen.Page.GetType().Name);

        Back(run);
        // The old password must now fail and keep the login page, and only the new one must log
        // in.
        run.LogIn(Password);
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        run.LogIn("NewSecret99");
        Assert.Equal("HomeTabbedPage", ((NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
    }

    [Fact]
    public void After_sign_up_the_fingerprint_offer_enables_it_once_the_sensor_agrees_or_skips_to_log_in()
    {
        using var run = new IxtaDexRun();
        run.Tap("Skip");
        try
        {
            // With the sensor failing, sign-up still ends on the fingerprint offer, but enabling
            // it alerts and stays on that page.
            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Failed;
            SignUp(run, "ali@mail.example", Mobile);
            Assert.Equal("FingerPrintSettingPage", run.Screen.Page.GetType().Name);
            run.Tap("Enable fingerprint");
            Assert.True(Saw(run, "ALERT Error: Authentication failed."));
            Assert.Equal("FingerPrintSettingPage", run.Screen.Page.GetType().Name);

            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Succeeded;
            run.Tap("Enable fingerprint");
            Assert.Equal("SliderPage", run.Screen.Page.GetType().Name);
            run.Tap("Skip");
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);

            run.Tap("Sign up");
            // The second account needs a different email and number; skipping the offer leaves two
            // users on the server.
            SignUpFrom(run, "sara@mail.example", "50000002");
            run.Tap("Skip");
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
            Assert.Equal(2, run.Server.IxtaUsers.Count);
        }
        finally { CrossFingerprint.Answer = null; }
    }

    // ---- helpers ----

    /// From the login page: Sign up, the form filled, terms accepted, Create account.
    static void SignUp(IxtaDexRun run, string email, string mobile)
    {
        // Starts from the login page; SignUpFrom does the rest on the register page.
        run.Tap("Sign up");
        SignUpFrom(run, email, mobile);
    }

    static void SignUpFrom(IxtaDexRun run, string email, string mobile)
    {
        // FillSignUp leaves the terms unchecked, so the check here is what lets Create account go
        // through.
        FillSignUp(run, email, mobile);
        run.Screen.Check("CheckBox");
        run.Tap("Create account");
    }

    /// <summary>
    /// Fills every field except the terms box, using the fixed name, date of birth, nationality and
    /// gender that the sign-up test reads back from the server.
    /// </summary>
    static void FillSignUp(IxtaDexRun run, string email, string mobile)
    {
        run.Type("First name", "Ali");
        run.Type("Last name", "Salem");
        run.Type("E-mail", email);
        run.PickKuwait();
        run.Type("Mobile number", mobile);
        run.Type("Date of birth", "01/01/1990");
        run.Tap("Kuwait");                                                      // the nationality list shows first
        run.Tap("Select your gender");
        run.Tap("Male");
        run.Type("Password", Password);
        run.Type("Confirm password", Password);
    }

    static void EnterOtp(IxtaDexRun run, string otp)
    {
        // The four characters go one each into Pin1 to Pin4, so the code must have at least four
        // characters or the indexing throws.
        for (var i = 0; i < 4; i++) run.Type("Pin" + (i + 1), otp[i].ToString());
        run.Tap("Verify");
    }

    /// <summary>
    /// Prefix match with ordinal comparison, so an alert counts even when more text follows the
    /// given start.
    /// </summary>
    static bool Saw(IxtaDexRun run, string line) => run.Platform.Output.Any(l => l.StartsWith(line, StringComparison.Ordinal));

    /// <summary>
    /// Takes the first group of exactly four digits standing on its own in the message; if there is
    /// none, the result is empty and EnterOtp throws.
    /// </summary>
    static string OtpOf(Message sms) => Regex.Match(sms.Text, @"\b\d{4}\b").Value;

    /// <summary>
    /// Adds one and wraps at 10000 with four digits kept, so 0427 gives 0428 and 9999 gives 0000.
    /// </summary>
    static string Wrong(string otp) => ((int.Parse(otp) + 1) % 10000).ToString("0000");

    /// <summary>
    /// Settle lets the platform finish the navigation before the next step reads the page.
    /// </summary>
    static void Back(IxtaDexRun run) { run.Screen.Back(); run.Platform.Settle(); }
}
