/*
 * Drives the service pages from the footer icons or the Other Services tiles and checks what each
 * one does: opening the dialer, mail, WhatsApp, the web view or the maps app, sending mail through
 * the local server's outbox, and filling lists and map pins from the server's seed data. Every
 * test builds its own DrarovioRun, reads the current page through PageName, and checks the
 * platform's output lines or the shown text. OpenService must run from the login page because it
 * adds the user and logs in first.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

/// 003's services: contact, tell a friend, glossary, branches, garages, rent a car, emergency, roadside, promotions.
public class ServiceJobsTests
{
    [Fact]
    public void Contact_us_calls_mails_opens_whatsapp_and_sends_the_feedback()
    {
        // No log-in here: the footer call icon is reached straight from the start screen.
        using var run = new DrarovioRun();
        run.Tap("iconfooter_call.png");
        Assert.Equal("ContactUsPage", PageName(run));

        // All three taps come before the asserts, so each one only has to leave its OPEN line
        // somewhere in the output.
        run.Tap("Call Center");
        run.Tap("WhatsApp");
        run.Tap("Email");
        Assert.Contains("OPEN tel:+15550000100", run.Platform.Output);
        // Only the WhatsApp prefix up to text= is fixed, so the message that follows may be
        // anything.
        Assert.Contains(run.Platform.Output, l => l.StartsWith("OPEN whatsapp://send?phone=+15550000199&text="));
        Assert.Contains("OPEN mailto:info@northwind-cover.example", run.Platform.Output);

        run.Type("Message", "Quick and friendly service");
        run.Tap("Send");
        // Assert.Single fails if the call, WhatsApp or mail taps had also sent something, so the
        // feedback must be the only message in the outbox.
        var mail = Assert.Single(run.Server.Outbox.Sent);
        // The feedback goes to the seeded contact inbox, not to the address behind the Email link,
        // and the recipient and text are compared together as one tuple.
        Assert.Equal((run.Server.Seed.ContactInbox, "Quick and friendly service"), (mail.To, mail.Text));
        Assert.Contains("ALERT Success: Your Feedback has been successfully submitted", run.Platform.Output);
    }

    [Fact]
    public void Tell_a_friend_sends_the_message_to_the_friend()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Tell a Friend");
        Assert.Equal("TellAFriendPage", PageName(run));

        run.Type("feFriendEmail", "friend@mail.example");
        run.Type("feMessage", "Have a look at this insurance app");
        run.Tap("Send");
        // Only EMAIL messages are counted, so messages of other kinds from the log-in do not break
        // the single-match check.
        var mail = Assert.Single(run.Server.Outbox.Sent, m => m.Kind == "EMAIL");
        Assert.Equal(("friend@mail.example", "Have a look at this insurance app"), (mail.To, mail.Text));
        Assert.Contains("ALERT Success: Your Message has been successfully submitted", run.Platform.Output);
    }

    [Fact]
    public void Glossary_shows_the_terms_of_the_current_language()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Insurance Glossary");
        Assert.Equal("InsuranceGlossaryPage", PageName(run));

        var shown = run.Shown;
        // Every English term's title must be shown, and the first BL term's title must not be,
        // which shows the page filters by language.
        Assert.All(run.Server.Seed.Glossary["ENG"], term => Assert.Contains(term.MIG_Title, shown));
        Assert.DoesNotContain(run.Server.Seed.Glossary["BL"][0].MIG_Title, shown);
    }

    [Fact]
    public void Branches_list_the_offices_call_one_and_open_the_maps_app_at_it()
    {
        using var run = new DrarovioRun();
        run.Tap("iconfooter_locator.png");
        Assert.Equal("OfficeBranch", PageName(run));
        AssertListsOnly(run, "BRANCH");

        // Last picks the final branch in seed order, so the test does not pass just because the
        // first row happens to be selected.
        var branch = run.Server.Seed.Locations.Last(l => l.LocType == "BRANCH");
        run.Tap(branch.LocName);
        run.Tap("Call");
        run.Tap("Locate");
        Assert.Contains($"OPEN tel:{branch.LocPhone}", run.Platform.Output);
        Assert.Contains($"OPEN geo:{branch.LocLatitude},{branch.LocLongitude}?mode=driving", run.Platform.Output);
    }

    [Fact]
    public void Connected_garages_list_the_garages_call_one_and_pin_them_on_the_map()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Connected Garages");
        Assert.Equal("ConnectedGaragesPage", PageName(run));
        AssertCallsAndPins(run, "NW_GARAGE");
    }

    [Fact]
    public void Rent_a_car_lists_the_desks_calls_one_and_pins_them_on_the_map()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Rent a Car");
        Assert.Equal("RentacarPage", PageName(run));
        AssertCallsAndPins(run, "RENT_CAR");
    }

    [Fact]
    public void Emergency_numbers_call_police_fire_and_ambulance()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Emergency Contact");
        Assert.Equal("EmergencyContactPage", PageName(run));

        run.Tap("Emerg_Police.png");
        run.Tap("Emerg_fire.png");
        run.Tap("Emerg_Ambulance.png");
        // Only the tel: lines are compared, in order, so the dial order must match the tap order
        // and no other number may be dialed.
        Assert.Equal(new[] { "OPEN tel:999", "OPEN tel:615", "OPEN tel:100" }, run.Platform.Output.Where(l => l.StartsWith("OPEN tel:")));
    }

    [Fact]
    public void Roadside_assistance_shows_the_call_center_and_calls_it()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Roadside Assistance");
        Assert.Equal("RoadsideAssistancePage", PageName(run));
        Assert.Contains("+15550000100", run.Shown);

        run.Tap("Call");
        Assert.Contains("OPEN tel:+15550000100", run.Platform.Output);
    }

    [Fact]
    public void Promotions_open_the_promotions_web_page()
    {
        using var run = new DrarovioRun();
        OpenService(run, "Promotions");
        Assert.Equal("PromotionsPage", PageName(run));
        Assert.Contains("WebView: http://www.google.com", run.Shown);
    }

    /// <summary>
    /// The page's runtime class name identifies which screen is showing.
    /// </summary>
    static string PageName(DrarovioRun run) => run.Screen.Page.GetType().Name;

    /// <summary>
    /// Invariant culture makes a seed value such as 29.5 parse with a dot on any machine, including
    /// locales that use a comma for decimals.
    /// </summary>
    static double Degrees(string s) => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    /// From the login page: the test user logs in, the dashboard's services title opens the services page
    /// (DashboardPage.On_ServiceAll), then a tile.
    static void OpenService(DrarovioRun run, string tile)
    {
        // The user is added to the server first so that LogIn finds an account.
        DrarovioRun.AddUser(run.Server);
        run.LogIn();
        run.Tap("Other Services");
        Assert.Equal("OtherServicePage", PageName(run));
        run.Tap(tile);
    }

    /// The page lists every seed location of the type and none of another.
    static void AssertListsOnly(DrarovioRun run, string type)
    {
        var shown = run.Shown;
        // For each seed location, the name must be shown exactly when its type matches, so a
        // missing row or a row of the wrong type both fail with the location's name and type.
        foreach (var l in run.Server.Seed.Locations)
            Assert.True(shown.Contains(l.LocName) == (l.LocType == type), $"{l.LocName} ({l.LocType}) on the {type} page");
    }

    /// Lists the type's locations; the last one's Call dials its phone, its Locate opens the map with every location
    /// of the type pinned, centred on it.
    static void AssertCallsAndPins(DrarovioRun run, string type)
    {
        AssertListsOnly(run, type);
        // ToList fixes the seed order, which the pin comparison below depends on.
        var ofType = run.Server.Seed.Locations.Where(l => l.LocType == type).ToList();
        var chosen = ofType.Last();
        run.Tap(chosen.LocName);
        run.Tap("Call");
        Assert.Contains($"OPEN tel:{chosen.LocPhone}", run.Platform.Output);

        run.Tap("Locate");
        Assert.Equal("LocateInMapsPage", PageName(run));
        var map = run.Screen.Page.FindByName<Map>("map");
        // Assert.Equal on sequences checks count and order, so the pins must be the type's
        // locations in seed order, labelled with LocTitle rather than LocName.
        Assert.Equal(ofType.Select(l => (l.LocTitle, Degrees(l.LocLatitude), Degrees(l.LocLongitude))),
            map.Pins.Select(p => (p.Label, p.Position.Latitude, p.Position.Longitude)));
        // The visible region's centre must equal the chosen location's coordinates exactly, as
        // doubles.
        Assert.Equal((Degrees(chosen.LocLatitude), Degrees(chosen.LocLongitude)),
            (map.VisibleRegion.Center.Latitude, map.VisibleRegion.Center.Longitude));
    }
}
