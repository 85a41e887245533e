/*
 * Each test starts the app on a fresh headless phone with its own local server, logs the test user
 * in through the login page, opens Settings, and then checks one of three things: the shown page
 * text (Shown), the lines the platform records for toasts, alerts, sheets, links and quit, or the
 * server's own records. Settings.UrlApi, CrossMedia.PhotoPath, Geolocation.DeviceLocation and
 * Geocoding.Placemarks are static and shared across runs. Tests that set the last two reset them
 * in finally. UrlApi can be left pointing at a closed port, because each new IxtaDexRun points it
 * back at its own server.
 */
extern alias IxtaDexApp;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Backend;
using Plugin.Media;
using Xamarin.Essentials;
using Xunit;
using static IxtaDexRun;
using CrossWorker = IxtaDexApp::IxtaDex.Other.CrossWorker;
using Settings = IxtaDexApp::IxtaDex.Helpers.Settings;

/// 001's profile, settings and information jobs, each from the app's start and a login through the home
/// tabs and the settings page against the local server; then the rules they rest on.
public class ProfileJobsTests
{
    [Fact]
    public void The_profile_shows_the_user_checks_the_number_and_the_server_saves_the_edit()
    {
        // The record comes from the server's dictionary, so the checks after Update see the saved
        // edit only if the server writes into this same object.
        using var run = SignedIn(out var user);
        OpenSettings(run);
        run.Tap("Edit profile");
        var shown = run.Shown;
        Assert.Contains("Entry (Full name): Ali", shown);
        Assert.Contains("Entry (Mobile number): 50000001", shown);
        Assert.Contains("Entry (E-mail): ali@mail.example", shown);
        Assert.Contains("Entry (ID number): 284012345678", shown);
        Assert.Contains("[ 965 ]", shown);
        Assert.Contains("Male", shown);

        // A four-digit number is too short for the chosen dial code, so the app refuses it with a
        // toast.
        run.Type("Mobile number", "5000");
        run.Tap("Update");
        Assert.Contains("TOAST YOU HAVE NOT CHOSEN ANY NUMBER OR THE NUMBER YOU ENTERED IS INVALID", run.Platform.Output);

        run.Type("Mobile number", "50000002");
        run.Type("E-mail", "new.mail@example.com");
        run.Type("ID number", "290000000001");
        // The gender choice ends on Female, which the server stores as "F".
        run.Tap("Male");
        run.Tap("Female");
        run.Tap("Update");
        // The server keeps the dial code and the number together: "965" + "50000002".
        Assert.Equal("96550000002", user.Mobile);
        Assert.Equal("new.mail@example.com", user.Email);
        Assert.Equal("290000000001", user.IdNumber);
        Assert.Equal("F", user.Gender);
        run.Screen.Back();                                                      // the login's token still holds after the new number
        run.Platform.Settle();
        // The notification list holds the message the server added for the edit.
        run.Tap("Notification");
        Assert.Contains("Your profile has been updated.", run.Shown);
    }

    [Fact]
    public void An_empty_e_mail_or_id_is_stopped_by_the_app_and_nothing_reaches_the_server()
    {
        using var run = SignedIn(out var user);
        OpenSettings(run);
        run.Tap("Edit profile");
        run.Type("E-mail", "");
        run.Tap("Update");
        Assert.Contains("TOAST PLEASE ENTER ME MAIL", run.Platform.Output);

        run.Type("E-mail", "ali@mail.example");
        run.Type("ID number", "");
        run.Tap("Update");
        Assert.Contains("TOAST PASSPORT NUMBER MANDATORY", run.Platform.Output);
        // The unchanged ID number and the empty notification list show that neither refused update
        // reached the server.
        Assert.Equal("284012345678", user.IdNumber);
        Assert.Empty(user.Notifications);
    }

    [Fact]
    public void Photo_notifications_switches_password_and_logout()
    {
        // A unique file name keeps parallel tests from sharing a file.
        var photo = Path.Combine(Path.GetTempPath(), "ixtadex-photo-" + Guid.NewGuid().ToString("N") + ".png");
        // The bytes only need to round-trip: the server's photo is compared with the Base64 of
        // this file.
        File.WriteAllBytes(photo, new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
        using var run = SignedIn(out var user);
        try
        {
            OpenSettings(run);
            // The path is static, so it is set after sign-in and cleared in finally, so it does
            // not reach later tests.
            CrossMedia.PhotoPath = photo;
            // The profile image is tapped by the start of its shown text, since the rest of that
            // text is the file path.
            run.Tap("(image");
            Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(photo)), user.Photo);
            Assert.Contains("(image " + photo + ")", run.Shown);

            run.Tap("Notification");
            Assert.Equal("NotificationListPage", run.Screen.Page.GetType().Name);
            Assert.Contains("Your profile photo has been changed.", run.Shown);
            run.Screen.Back();
            run.Platform.Settle();

            run.Tap("Security");
            Assert.Equal("Securitypage", run.Screen.Page.GetType().Name);
            // On a phone where the app was never used, both security switches start off.
            Assert.Equal(2, Regex.Matches(run.Shown, "Switch: off").Count);
            run.Screen.Check(SwitchAfter(run, "Remember me"));
            run.Screen.Check(SwitchAfter(run, "Enable fingerprint"));
            run.Platform.Settle();
            // The page is left and opened again, so "on" must come from saved state, not from the
            // old page.
            run.Screen.Back();
            run.Platform.Settle();
            run.Tap("Security");
            Assert.Equal(2, Regex.Matches(run.Shown, "Switch: on").Count);

            run.Platform.NextAnswer = "yes";
            run.Tap("Change password");
            // The platform writes each sheet with the option it picked after "->". That option is
            // taken as the new password for the login at the end.
            var chosen = Regex.Match(string.Join("\n", run.Platform.Output), @"SHEET Choose your new password: .* -> (\S+)").Groups[1].Value;
            Assert.Contains("ALERT Change password: Your password has been changed.", run.Platform.Output);
            run.Screen.Back();
            run.Platform.Settle();

            run.Tap("Logout");
            run.Platform.RunUntil(() => run.Screen.Page.GetType().Name == "LoginPage", 5000);
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
            Assert.False(Settings.UserLoggedYn);
            // The saved login rows are read after this call. Exactly one row must remain, with its
            // user id and password emptied by logout.
            CrossWorker.InitialiseEntity();
            var login = Assert.Single(CrossWorker.IxtaDexEntity.MobmLogins);
            Assert.Equal("", login.UserId);
            Assert.Equal("", login.Password);

            run.LogIn(Password);                                                // the next login takes the new password only
            // Staying on the login page shows that the old password was refused.
            Assert.Equal("LoginPage", run.Screen.Page.GetType().Name);
            run.LogIn(chosen);
            // After a login the main page is a NavigationPage, whose current page is the home
            // tabs.
            Assert.Equal("HomeTabbedPage", ((Xamarin.Forms.NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
        }
        finally
        {
            CrossMedia.PhotoPath = null;
            File.Delete(photo);
        }
    }

    [Fact]
    public void A_cancelled_password_change_keeps_the_password()
    {
        using var run = SignedIn(out _);
        OpenSettings(run);
        run.Tap("Security");
        run.Tap("Change password");
        // Exactly one sheet was shown, and without a NextAnswer it ended on Cancel.
        Assert.EndsWith("-> Cancel", Assert.Single(run.Platform.Output, l => l.StartsWith("SHEET Choose your new password:")));
        Assert.DoesNotContain("ALERT Change password: Your password has been changed.", run.Platform.Output);
        run.Screen.Back();
        run.Platform.Settle();

        run.LogOut();
        // Reaching home with the original password proves that the cancel left it unchanged.
        run.LogIn(Password);
        Assert.Equal("HomeTabbedPage", ((Xamarin.Forms.NavigationPage)run.App.MainPage).CurrentPage.GetType().Name);
    }

    [Fact]
    public void Faq_answers_show_on_a_tap_and_terms_and_privacy_come_from_the_server()
    {
        using var run = SignedIn(out _);
        OpenSettings(run);
        run.Tap("FAQ");
        Assert.Equal("FAQPage", run.Screen.Page.GetType().Name);
        Assert.Contains("How do I renew my policy?", run.Shown);
        // The answer is hidden until its question is tapped. A second tap hides it again.
        Assert.DoesNotContain("choose the expiring policy", run.Shown);
        run.Tap("How do I renew my policy?");
        Assert.Contains("Open Policies, choose the expiring policy and tap Renew.", run.Shown);
        run.Tap("How do I renew my policy?");
        Assert.DoesNotContain("choose the expiring policy", run.Shown);
        run.Screen.Back();
        run.Platform.Settle();

        run.Tap("Terms and conditions");
        Assert.Equal("TermConditionPage", run.Screen.Page.GetType().Name);
        // The text is the server seed's profile entry under the "en" key.
        Assert.Contains(run.Server.Seed.IxtaDexProfile.TermsAndConditions["en"], run.Shown);
        run.Screen.Back();
        run.Platform.Settle();

        run.Tap("Privacy policy");
        Assert.Equal("PrivacyPolicyPage", run.Screen.Page.GetType().Name);
        Assert.Contains(run.Server.Seed.IxtaDexProfile.PrivacyPolicy["en"], run.Shown);
    }

    [Fact]
    public void In_arabic_the_texts_are_the_arabic_ones()
    {
        // The run is built directly, not with LoggedIn, because the language must be switched on
        // the login page before logging in.
        using var run = new IxtaDexRun(server => AddUser(server));
        run.Tap("Skip");
        run.Tap("Language");
        run.Screen.Check("Arabic");
        run.Tap("Save");
        run.LogIn(Password);
        OpenSettings(run);
        run.Tap("Privacy policy");
        // After the switch, the same page shows the seed's "ar" entry.
        Assert.Contains(run.Server.Seed.IxtaDexProfile.PrivacyPolicy["ar"], run.Shown);
    }

    [Fact]
    public void Each_contact_entry_opens_its_stand_in()
    {
        using var run = SignedIn(out _);
        OpenSettings(run);
        run.Tap("Contact us");
        Assert.Equal("ContactPage", run.Screen.Page.GetType().Name);
        foreach (var (entry, line) in new[]
        {
            ("+965 2200 0000", "ALERT : +965 2200 0000"),
            ("WhatsApp", "OPEN whatsapp://send?phone=+96522000000"),
            ("Website", "OPEN https://www.ixtadex.example/"),
            ("Facebook", "OPEN https://www.facebook.com/ixtadex.example"),
            ("Twitter", "OPEN https://twitter.com/ixtadex_example"),
            ("Instagram", "OPEN https://www.instagram.com/ixtadex.example"),
            ("Roadside assistance", "ALERT : +965 1800 000"),
            ("Map", "OPEN https://maps.google.com/?q=29.3759,47.9774"),
        })
        {
            // Only the output lines added by this tap are checked.
            var before = run.Platform.Output.Count;
            run.Tap(entry);
            // Single fails if the tap produced no ALERT or OPEN line, or more than one.
            Assert.Equal(line, Assert.Single(run.Platform.Output.Skip(before), l => l.StartsWith("ALERT") || l.StartsWith("OPEN")));
        }
    }

    [Fact]
    public void A_rating_is_sent_and_one_made_while_the_server_is_unreachable_is_sent_with_the_next()
    {
        using var run = SignedIn(out var user);
        OpenSettings(run);
        run.Tap("Your feedback");
        Assert.Equal("RatingPage", run.Screen.Page.GetType().Name);

        run.Type("Rating (1 to 5)", "3");
        run.Tap("Send");
        Assert.Empty(run.Server.IxtaDexFeedbacks);   // 4 or less needs feedback

        var url = Settings.UrlApi;
        // With nothing listening at this address, the next send fails.
        Settings.UrlApi = ClosedPort();
        run.Type("Your feedback", "The renewal took too long.");
        run.Tap("Send");
        Assert.Contains("TOAST Something went wrong. Please try again.", run.Platform.Output);
        // The failed rating is kept in Settings.ListOfFailed to be sent later.
        Assert.Single(Settings.ListOfFailed);

        Settings.UrlApi = url;
        run.Type("Rating (1 to 5)", "5");
        run.Type("Your feedback", "Quick claims.");
        run.Tap("Send");
        Assert.Contains("TOAST Thank you, your feedback has been sent.", run.Platform.Output);
        // The new rating arrives first and the queued one after it, in this order.
        Assert.Equal(new[] { (5L, "Quick claims."), (3L, "The renewal took too long.") },
            run.Server.IxtaDexFeedbacks.Select(f => (f.Rating, f.Feedback)));
        // Every stored feedback carries the user's ParentCode as its user code.
        Assert.All(run.Server.IxtaDexFeedbacks, f => Assert.Equal(user.ParentCode, f.UserCode));
        // Once the queued rating has been sent, the queue is empty.
        Assert.Empty(Settings.ListOfFailed);
    }

    [Fact]
    public void The_country_list_puts_the_servers_countries_first_and_picking_one_sets_the_dial_code()
    {
        using var run = SignedIn(out var user);
        OpenSettings(run);
        run.Tap("Edit profile");
        // Tapping the dial code opens the country list.
        run.Tap("965");
        Assert.Equal("CountriesPage", run.Screen.Page.GetType().Name);
        // Country rows are shown as "- Name +code", so the prefix is cut off.
        var countries = run.Screen.Lines().Where(l => l.Text.StartsWith("- ")).Select(l => l.Text[2..]).ToList();
        // The server's countries come first, in the server's order, before the full list.
        Assert.Equal(new[] { "Kuwait +965", "Saudi Arabia +966", "United Arab Emirates +971", "Qatar +974", "Bahrain +973", "Oman +968" },
            countries.Take(6));
        Assert.Contains("Italy +39", countries);
        // A single Kuwait entry shows that the server's countries are not repeated further down.
        Assert.Single(countries, c => c.StartsWith("Kuwait"));

        run.Tap("Saudi Arabia");
        Assert.Equal("ProfilePage", run.Screen.Page.GetType().Name);
        Assert.Contains("[ 966 ]", run.Shown);
        run.Type("Mobile number", "501234567");
        run.Tap("Update");
        Assert.Equal("966", user.PhoneCountryCode);
        Assert.Equal("966501234567", user.Mobile);
    }

    [Fact]
    public void A_country_without_a_mobile_code_on_the_server_is_refused_by_the_app()
    {
        using var run = SignedIn(out var user);
        OpenSettings(run);
        run.Tap("Edit profile");
        run.Tap("965");
        // The search narrows the list so that Italy can be tapped.
        run.Type("search", "Ital");
        run.Tap("Italy");
        Assert.Contains("[ 39 ]", run.Shown);
        run.Type("Mobile number", "3331234567");
        run.Tap("Update");
        // Italy has no mobile code on the server, so the app refuses the number.
        Assert.Contains("TOAST YOU HAVE NOT CHOSEN ANY NUMBER OR THE NUMBER YOU ENTERED IS INVALID", run.Platform.Output);
        Assert.Equal(FullMobile, user.Mobile);
    }

    [Fact]
    public void Without_the_server_the_list_is_the_embedded_file()
    {
        using var run = SignedIn(out _);
        OpenSettings(run);
        run.Tap("Edit profile");
        // Only the country request fails, because the profile page was loaded before this. The URL
        // is not restored, since the next run sets it again.
        Settings.UrlApi = ClosedPort();
        run.Tap("965");
        var countries = run.Screen.Lines().Where(l => l.Text.StartsWith("- ")).Select(l => l.Text[2..]).ToList();
        // With no server countries on top, the list starts with the embedded file's first entry.
        Assert.Equal("Afghanistan +93", countries[0]);
        Assert.Contains("Kuwait +965", countries);
    }

    [Fact]
    public void A_version_below_the_servers_minimum_opens_the_update_page_with_store_and_exit()
    {
        // The app's version (its assembly's, 1.0.0.0) is below the minimum the server now asks.
        using var run = new IxtaDexRun(server => server.Seed.Versions.Latest = server.Seed.Versions.Min = "2");
        // The run is not logged in: after the splash, the first page is the update page.
        var shown = run.Shown;
        Assert.Contains("== UpdateAppPage: An update is available. ==", shown);
        Assert.Contains("You are using an older version of the app.", shown);
        run.Tap("Update");
        Assert.Contains("OPEN https://play.google.com/store/apps/details?id=com.elletra.dorvario", run.Platform.Output);
        run.Tap("Exit");
        // Exit ends the app, which the platform records as QUIT.
        Assert.Contains("QUIT", run.Platform.Output);
    }

    [Fact]
    public void The_device_location_fills_the_location_fields()
    {
        using var run = SignedIn(out _);
        try
        {
            Geolocation.DeviceLocation = new Xamarin.Essentials.Location(29.3759, 47.9774);
            // Placemarks come back only for exactly the device's coordinates, so the shown fields
            // prove that the device location reached the lookup.
            Geocoding.Placemarks = (lat, lon) => lat == 29.3759 && lon == 47.9774
                ? new[] { new Placemark { Locality = "Kuwait City", AdminArea = "Al Asimah", CountryName = "Kuwait", CountryCode = "KW" } }
                : Array.Empty<Placemark>();
            OpenSettings(run);
            run.Tap("Contact us");
            var shown = run.Shown;
            Assert.Contains("Kuwait City", shown);
            Assert.Contains("Al Asimah", shown);
            // The leading space and the line break tell the country field apart from "Kuwait
            // City".
            Assert.Contains(" Kuwait\n", shown);
        }
        finally
        {
            Geolocation.DeviceLocation = null;
            Geocoding.Placemarks = null;
        }
    }

    [Fact]
    public void The_home_tabs_show_their_pages()
    {
        using var run = SignedIn(out _);
        Assert.Equal("HomePage", run.Screen.Page.GetType().Name);
        // Each tab is opened by tapping its title, and the current page follows.
        run.Tap("Policies");
        Assert.Equal("PoliciesPage", run.Screen.Page.GetType().Name);
        run.Tap("Settings");
        Assert.Equal("SettingsPage", run.Screen.Page.GetType().Name);
        run.Tap("Home");
        Assert.Equal("HomePage", run.Screen.Page.GetType().Name);
    }

    // ---- helpers ----

    /// The app after the test user logs in through the login page, the user's record, the home page checked.
    static IxtaDexRun SignedIn(out IxtaUser user)
    {
        // LoggedIn without configure adds only the test user before the app starts.
        var run = LoggedIn();
        user = run.Server.IxtaUsers[FullMobile];
        Assert.Equal("HomePage", run.Screen.Page.GetType().Name);
        return run;
    }

    static void OpenSettings(IxtaDexRun run)
    {
        run.Tap("Settings");
        Assert.Equal("SettingsPage", run.Screen.Page.GetType().Name);
    }

    /// The line number of the first switch after the label.
    static string SwitchAfter(IxtaDexRun run, string label)
    {
        // Screen lines are indexed from zero.
        var lines = run.Screen.Lines();
        var at = lines.FindIndex(l => l.Text == label);
        // The search starts at the label's index. The result is one-based for Screen.Check. For
        // example, label at 4 and switch at 5 give "6". A missing label gives -1, and FindIndex
        // throws.
        return (lines.FindIndex(at, l => l.Text.StartsWith("Switch:")) + 1).ToString();
    }

    /// An address on this machine where nothing listens (the server unreachable).
    static string ClosedPort()
    {
        // Port 0 lets the system pick a free port. Stopping the listener leaves nothing listening
        // on that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return "http://127.0.0.1:" + port;
    }
}
