/*
 * Drives the Drarovio app's account flows end to end against an in-process back end: each test
 * builds a DrarovioRun, taps and types through the app's pages, then checks the screen, the alerts
 * the platform printed, the static Session and the server's own state. A test's optional AddUser
 * call seeds the server's users before the app starts. Tests that turn on the fingerprint or
 * switch the language change state that lives beyond the run, so they reset it in finally blocks.
 * The helpers at the end fill in registration, build a wrong OTP and forget the fingerprint
 * setting on the device.
 */
extern alias Drarovio;
using Backend;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using AppResources = Drarovio::IxtaDex.App.Drarovio.Localization.AppResources;
using DashboardViewModel = Drarovio::IxtaDex.App.Drarovio.ViewModels.DashboardViewModel;
using LoggedinMaster = Drarovio::IxtaDex.App.Drarovio.Views.Account.LoggedinMaster;
using ProfileViewModel = Drarovio::IxtaDex.App.Drarovio.ViewModels.ProfileViewModel;
using Session = Drarovio::IxtaDex.Helpers.Session;
using static DrarovioRun;

/// 003's account jobs (log in, fingerprint, guest, register, profile, menu, dashboard, language, header and footer),
/// each from the app's start through its pages against the local server; then the registration's checks.
public class AccountJobsTests
{
    [Fact]
    public void An_otp_sent_by_sms_logs_in_to_the_menu_and_dashboard_and_a_wrong_one_is_refused()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        run.Type("feCivilId", Qid);
        run.Tap("Get OTP");
        // Assert.Single requires exactly one SMS for this login, and the OTP is read from that one
        // message.
        var sms = Assert.Single(run.Server.Outbox.Sent, m => m.Kind == "SMS");
        Assert.Equal(Mobile, sms.To);
        Assert.Equal("LoginVerifyOtpPage", run.Screen.Page.GetType().Name);

        // No new SMS is requested after the wrong attempt, so the correct OTP below must still be
        // accepted after a refused one.
        run.EnterOtp(Wrong(OtpOf(sms)));
        Assert.Contains("ALERT Error: Invalid OTP", run.Platform.Output);
        Assert.Equal("LoginVerifyOtpPage", run.Screen.Page.GetType().Name);

        run.EnterOtp(OtpOf(sms));
        Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
        Assert.IsType<LoggedinMaster>(((NavigationPage)run.App.MainPage).CurrentPage);
        Assert.Equal(Qid, Session.UserId);
        Assert.Equal("Test User", Session.UserName);
        // The server's Tokens must map the token the app kept in Session back to this QID, which
        // shows the app stores the token the server issued.
        Assert.Equal(Qid, run.Server.Tokens[Session.ApiAuthToken]);
        run.Tap("menu");
        Assert.Contains("Test User", run.Shown);
        Assert.Contains("Logout", run.Shown);
    }

    [Fact]
    public void An_empty_qid_is_stopped_by_the_app_and_an_empty_otp_is_refused()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        run.Tap("Get OTP");
        Assert.Contains("ALERT QID is mandatory", run.Platform.Output);
        // An empty outbox shows the app stopped the empty QID itself, before any call to the
        // server.
        Assert.Empty(run.Server.Outbox.Sent);

        run.Type("feCivilId", Qid);
        run.Tap("Get OTP");
        // Continue is tapped with no OTP digits typed, and the empty code gets the same "Invalid
        // OTP" alert as a wrong one.
        run.Tap("Continue");
        Assert.Contains("ALERT Error: Invalid OTP", run.Platform.Output);
        Assert.Equal("LoginVerifyOtpPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Fingerprint_logs_in_the_user_who_turned_it_on_and_fails_when_the_sensor_says_no()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        // The fingerprint choice and the canned sensor answer outlive the run, so finally clears
        // them even when an assert fails.
        try
        {
            run.LogIn();                                            // the profile's switch turns it on, then log out
            run.Tap("menu");
            run.Tap("Profile");
            run.Screen.Check("swFingerPrint");
            run.Tap("Save");
            run.Tap("menu");
            run.Tap("Logout");
            Assert.Equal("", Session.UserId);

            // The fingerprint plugin hands back this status on the next tap.
            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Failed;
            run.Tap("Login with Fingerprint");
            Assert.Contains("ALERT Error: Authentication failed", run.Platform.Output);
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);

            CrossFingerprint.Answer = FingerprintAuthenticationResultStatus.Succeeded;
            run.Tap("Login with Fingerprint");
            Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
            Assert.Equal(Qid, Session.UserId);
        }
        finally { ForgetDevice(); }
    }

    [Fact]
    public void Continue_as_guest_opens_the_product_list_with_an_empty_session()
    {
        // No user is seeded, because a guest session needs none.
        using var run = new DrarovioRun();
        run.Tap("Continue as Guest");
        Assert.Equal("ProductListPage", run.Screen.Page.GetType().Name);
        Assert.Equal("", Session.UserId);
        Assert.Contains("Motor Insurance", run.Shown);
    }

    [Fact]
    public void Register_stores_the_user_then_log_in_works()
    {
        using var run = new DrarovioRun();
        run.Tap("Register");
        // The QID has no user yet, since this run seeds none, so registration must create the
        // server's entry.
        Register(run, "New User", Qid, "new@mail.example", Mobile);
        // StartsWith allows the success text to continue after these words.
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Success: Registration successful"));
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        var user = run.Server.Users[Qid];
        Assert.Equal(("New User", "new@mail.example", Mobile), (user.Name, user.Email, user.Mobile));

        run.LogIn();
        Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
        Assert.Equal("New User", Session.UserName);
    }

    [Fact]
    public void Profile_shows_the_user_saves_changes_and_the_fingerprint_choice_without_crm_data()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        try
        {
            run.LogIn();
            run.Tap("menu");
            run.Tap("Profile");
            Assert.Equal("ProfilePage", run.Screen.Page.GetType().Name);
            Assert.Contains("FlexEntry (Email): test@mail.example", run.Shown);
            var profile = (ProfileViewModel)run.Screen.Page.BindingContext;
            // Without a saved quote the profile's date of birth stays null, and the next line
            // checks that loading the profile raised no alert at all.
            Assert.Null(profile.AssrDob);                        // no quote saved yet: the CRM has no dates
            Assert.DoesNotContain(run.Platform.Output, l => l.StartsWith("ALERT"));

            run.Type("feName", "Test User Two");
            run.Screen.Check("swFingerPrint");
            run.Tap("Save");
            Assert.Contains("ALERT Success: Your profile has been updated.", run.Platform.Output);
            // The switch turned on in the profile must reach the server as "Y".
            Assert.Equal(("Test User Two", "Y"), (run.Server.Users[Qid].Name, run.Server.Users[Qid].FingerprintYn));
        }
        finally { ForgetDevice(); }
    }

    [Fact]
    public void Side_menu_opens_privacy_profile_home_and_logs_out()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        run.LogIn();
        run.Tap("menu");
        run.Tap("Privacy");
        // Privacy opens an external address, which the platform prints as an "OPEN" line instead
        // of pushing a page.
        Assert.Contains(run.Platform.Output, l => l.StartsWith("OPEN http") && l.Contains("privacy"));
        run.Tap("Profile");
        Assert.Equal("ProfilePage", run.Screen.Page.GetType().Name);
        run.Tap("menu");
        run.Tap("Home");
        Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
        run.Tap("menu");
        run.Tap("Logout");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        Assert.Equal("", Session.UserId);
        Assert.Equal("", Session.UserName);
    }

    [Fact]
    public void Dashboard_loads_the_recent_quotes_and_opens_product_and_service_tiles()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        run.LogIn();
        var dashboard = (DashboardViewModel)run.Screen.Page.BindingContext;
        // The action list must be created even when it is empty.
        Assert.NotNull(dashboard.LstDashActions);            // a new user has no quotes and no renewals
        Assert.Equal(0, dashboard.QuotesCount);

        run.Tap("Motor");
        Assert.Equal("ProductsHome", run.Screen.Page.GetType().Name);
        Back(run);
        run.Tap("Emergency Contact");
        Assert.Equal("EmergencyContactPage", run.Screen.Page.GetType().Name);
        Back(run);
        // Home on the dashboard only shows an information alert and stays on the dashboard.
        run.Tap("Home");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Information: We want you to have the best digital experience"));
        Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Language_switch_changes_culture_and_flow_direction_and_back()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        // The UI culture is kept here so finally can restore it together with
        // AppResources.Culture, so the Arabic culture set by the switch does not leak into the
        // tests that follow.
        var uiCulture = Thread.CurrentThread.CurrentUICulture;
        try
        {
            run.LogIn();
            Assert.Equal(FlowDirection.LeftToRight, run.Screen.Page.FlowDirection);
            // Each tap toggles between ENG and BL, so two taps bring the app back to English.
            run.Tap("Language");
            Assert.Equal("BL", Session.Language);
            Assert.Equal("ar-QA", AppResources.Culture.Name);
            Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
            Assert.Equal(FlowDirection.RightToLeft, run.Screen.Page.FlowDirection);

            run.Tap("Language");
            Assert.Equal("ENG", Session.Language);
            Assert.Equal("en-US", AppResources.Culture.Name);
            Assert.Equal(FlowDirection.LeftToRight, run.Screen.Page.FlowDirection);
        }
        finally
        {
            AppResources.Culture = null;
            Thread.CurrentThread.CurrentUICulture = uiCulture;
        }
    }

    [Fact]
    public void Header_and_footer_open_contact_branches_login_and_home()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        // Before login, the profile icon and home.png both lead to LoginPage; after login,
        // home.png leads to the dashboard instead.
        run.Tap("iconfooter_call.png");
        Assert.Equal("ContactUsPage", run.Screen.Page.GetType().Name);
        run.Tap("sidemenu_icon_usr_profile.png");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
        run.Tap("iconfooter_locator.png");
        Assert.Equal("OfficeBranch", run.Screen.Page.GetType().Name);
        run.Tap("home.png");
        Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);

        run.LogIn();
        run.Tap("iconfooter_call.png");
        run.Tap("home.png");
        Assert.Equal("DashboardPage", run.Screen.Page.GetType().Name);
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void Registration_stops_a_bad_qid_itself_and_shows_the_servers_refusal_of_a_missing_email()
    {
        using var run = new DrarovioRun();
        run.Tap("Register");
        // Seven digits fail the app's own Qatar ID check, so no request is sent.
        Register(run, "Someone Else", "2840123", "else@mail.example", "55509999");
        Assert.Contains("ALERT Please enter a valid Qatar ID", run.Platform.Output);

        // Eleven digits pass the app's check, so the empty e-mail reaches the server, whose
        // refusal is shown and the page stays.
        Register(run, "Someone Else", "28409876543", "", "55509999");
        Assert.Contains("ALERT Error: Email is required.", run.Platform.Output);
        Assert.Equal("RegisterPage", run.Screen.Page.GetType().Name);
    }

    // ---- helpers ----

    static void Register(DrarovioRun run, string name, string qid, string email, string mobile)
    {
        // Fills the fields by their entry names on an open RegisterPage, then taps its Register
        // button.
        run.Type("feName", name);
        run.Type("feCivilId", qid);
        run.Type("feEmail", email);
        run.Type("feMobileNo", mobile);
        run.Tap("Register");
    }

    /// <summary>
    /// Adds one modulo 10000 and pads to four digits, so the result always differs from the OTP:
    /// for example, "1234" becomes "1235" and "9999" becomes "0000".
    /// </summary>
    static string Wrong(string otp) => ((int.Parse(otp) + 1) % 10000).ToString("0000");

    /// <summary>
    /// Settle lets the popped page's work finish before the next tap or assert.
    /// </summary>
    static void Back(DrarovioRun run) { run.Screen.Back(); run.Platform.Settle(); }

    /// What a profile save left on the "device" (the secure storage stand-in outlives the run).
    static void ForgetDevice()
    {
        SecureStorage.Remove("UserID");
        SecureStorage.Remove("IsFingerprintEnabled");
        // Clears the canned sensor answer so the next test starts without one.
        CrossFingerprint.Answer = null;
    }
}
