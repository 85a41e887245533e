/*
 * Drives the app end to end through its headless screen against the in-process back end, then
 * checks both what the screen shows and what the server stored. Each test gets a run from
 * IxtaDexRun, usually through WithCamry, which logs in and then calls StartPolicy, AddDriver and
 * AddVehicle in that order. BuyPolicy reuses StartPolicy and Choose and returns the newest PolUid
 * in the server's policy store. PolicyNo, Quotation and After read values back by PolUid or by
 * label, so they depend on the order of the screen's lines and on the server's records. The
 * IxtaDexRun's Tap and Type settle the platform after each step, and the helpers here settle after
 * each Back.
 */
extern alias IxtaDexApp;
using System.Globalization;
using Backend;
using Xamarin.Forms;
using Xunit;
using static IxtaDexRun;
using AppConstant = IxtaDexApp::IxtaDex.Helpers.AppConstant;
using HelperMethod = IxtaDexApp::IxtaDex.Helpers.HelperMethod;
using HomeTabbedPage = IxtaDexApp::IxtaDex.Views.HomeTabbedPage;
using Session = IxtaDexApp::IxtaDex.Helpers.Session;

/// 001's policy jobs from the app's start through its pages against the back-end stand-in, then the rules
/// they rest on: a refused policy, periods and dates, plates and drivers.
public class PolicyJobsTests
{
    /// The login's token; the server takes the user a token belongs to (until 001's accounts say whose it is, the token
    /// itself names its user).
    const string User = IxtaDexRun.FullMobile;

    /// <summary>
    /// Captured once, when the class is first used, so every date and year below is derived from
    /// the same day.
    /// </summary>
    static readonly DateTime Today = DateTime.Today;
    /// <summary>
    /// One year before Today's year, formatted with the invariant culture so it matches the year
    /// picker's item text and the vehicle drop-down's "{Camry} {Year}" entry.
    /// </summary>
    static readonly string Year = (Today.Year - 1).ToString(CultureInfo.InvariantCulture);
    /// <summary>
    /// The plate letters and number followed by the model, as the vehicle drop-down lists the
    /// owner's car; the year made is appended where it is chosen.
    /// </summary>
    const string Camry = "A B D 1234 Toyota Camry";

    // ---- the jobs ----

    [Fact]
    public void Home_finds_the_users_policies_and_the_search_bar_filters_them()
    {
        // Two policies: the first is issued by the server, the second is left unissued. Only the
        // issued one has a policy number to search for.
        using var run = WithCamry();
        var issued = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(issued);
        BuyPolicy(run);
        var number = PolicyNo(run, issued);

        ToTabs(run);
        run.Tap("Home");
        run.Tap("Find insurance policy");
        Assert.Equal("FindInsurancePolicyPage", PageName(run));
        Assert.Contains(number, run.Shown);
        // Exactly two rows match: the issued policy shown by its number and the unissued one shown
        // by its type. This means the finder lists both policies before any filter is applied.
        Assert.Equal(2, run.Screen.Lines().Count(l => l.Text == "- " + "Full comprehensive" || l.Text == "- " + number));

        // Typing the policy number into the search bar leaves only the issued policy's row, so the
        // unissued row's type text disappears.
        run.Type("Search by plate number or policy number.", number);
        Assert.Contains(number, run.Shown);
        Assert.DoesNotContain("- Full comprehensive", run.Shown);
    }

    [Fact]
    public void Search_by_plate_needs_a_key_and_finds_the_policies_matching_every_field_it_sets()
    {
        using var run = WithCamry();
        var camry = BuyPolicy(run);

        ToTabs(run);
        run.Tap("Home");
        run.Tap("Find insurance policy");
        run.Tap("Find policy");
        Assert.Equal("SearchPolicyPage", PageName(run));
        // Search with no field set is refused with a toast and stays on the search page.
        run.Tap("Search");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Search error");
        Assert.Equal("SearchPolicyPage", PageName(run));

        // The nationality, registration number and owner ID are all set, and the owner ID matches
        // no stored policy. The results page opens empty, which shows that every set field must
        // match.
        run.Tap("Nationality");
        run.Tap("Saudi Arabia");
        run.Type("Registration number", "123456789");
        run.Type("Owner ID (CPR)", "2098765432");
        run.Tap("Search");
        Assert.Equal("SearchPolicyResultsPage", PageName(run));
        Assert.Contains("No list found", run.Shown);

        run.Screen.Back();
        run.Platform.Settle();
        // Clearing only the owner ID leaves fields that the bought policy matches. The results
        // rows are read with their "- " prefix cut off and compared with its quotation number.
        run.Type("Owner ID (CPR)", "");
        run.Tap("Search");
        var found = run.Screen.Lines().Where(l => l.Text.StartsWith("- ")).Select(l => l.Text[2..]).ToList();
        Assert.Equal(new[] { Quotation(run, camry) }, found);

        run.Screen.Back();                                                  // a plate layout whose parts are unpicked
        run.Platform.Settle();
        // Switching the layout to the Gulf (GCC) one lets the search go through even though no
        // plate parts are picked.
        run.Tap("Saudi Arabia");
        run.Tap("Gulf (GCC)");
        run.Tap("Search");
        Assert.Equal("SearchPolicyResultsPage", PageName(run));
        run.Screen.Back();
        run.Platform.Settle();
        // A Kuwait layout without a class of use is refused with its own toast, and the search
        // page stays open.
        run.Tap("Gulf (GCC)");
        run.Tap("Kuwait");
        run.Tap("Search");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Search error Please select the class of use.");
        Assert.Equal("SearchPolicyPage", PageName(run));
    }

    [Fact]
    public void Dashboard_shows_the_running_policies_and_its_menu_opens_the_bought_policies()
    {
        // With no policies yet, the dashboard shows the empty-list text and the image the adverts
        // route gives for that case.
        using var run = WithCamry();
        ToTabs(run);
        run.Tap("Dashboard");
        Assert.Contains("No list found", run.Shown);
        Assert.Equal("no_active_policy.png", Advert(run));                  // the adverts route's placeholders
        var issued = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(issued);
        BuyPolicy(run);

        ToTabs(run);
        run.Tap("Home");
        run.Tap("Dashboard");
        Assert.DoesNotContain("No list found", run.Shown);
        // Only the issued policy appears on the dashboard; the unissued one bought just after it
        // does not.
        Assert.Single(run.Screen.Lines(), l => l.Text == "- " + PolicyNo(run, issued));
        Assert.Equal("ads_placeholder.png", Advert(run));

        // The "..." menu's Bought Policy entry opens the list of the user's policies.
        run.Tap("...");
        run.Tap("Bought Policy");
        Assert.Equal("PoliciesPage", PageName(run));
        Assert.Contains(PolicyNo(run, issued), run.Shown);
    }

    [Fact]
    public void Policy_list_shows_active_pending_and_expired_policies_and_renew_opens_the_expired_one()
    {
        using var run = WithCamry();
        // Three policies. The first is issued as of today, the second is issued two years back so
        // its period has ended, and the third stays unissued.
        var active = BuyPolicy(run);
        var expired = BuyPolicy(run, value: "60000");
        BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(active);
        run.Server.IssueIxtaDexPolicy(expired, Today.AddYears(-2));

        ToTabs(run);
        run.Tap("Policies");
        var lines = run.Screen.Lines().Select(l => l.Text).ToList();
        // Gives the index of a section heading in the list; the asserts compare positions so that
        // each row is checked against the section it follows.
        int Section(string name) => lines.IndexOf(name);
        Assert.True(Section("Active policies") < lines.IndexOf("- " + PolicyNo(run, active)));
        Assert.True(lines.IndexOf("- " + PolicyNo(run, active)) < Section("Pending"));
        // The first row under Pending is the unissued policy, shown by its type because it has no
        // policy number.
        Assert.Equal("- Full comprehensive", lines[Section("Pending") + 1]);
        Assert.Equal("- " + PolicyNo(run, expired), lines[Section("Expired") + 1]);

        // Renew opens the ended policy's details, where its status, number and rounded total are
        // read by label.
        run.Tap("Renew");
        Assert.Equal("MotorInsurancePolicyDetailsPage", PageName(run));
        Assert.Equal("EXPIRED", After(run, "Status"));
        Assert.Equal(PolicyNo(run, expired), After(run, "Policy number"));
        Assert.Equal("425.34", After(run, "Total"));                       // 369.86 + VAT 55.48, not 425.34000000000003
    }

    [Fact]
    public void New_motor_policy_is_priced_and_stored_by_the_server_summarised_and_left_unpaid_by_pay()
    {
        using var run = WithCamry();
        StartPolicy(run);
        run.Screen.Check("CheckBox");
        Choose(run, "Driver", "Omar Al-Haddad");
        Choose(run, "Vehicle", $"{Camry} {Year}");
        Choose(run, "Type of insurance", "Full comprehensive");
        run.Tap("Roadside assistance");

        // With no vehicle value set, Continue shows the page's message and nothing reaches the
        // server.
        run.Tap("Continue");
        Assert.Contains("Please enter the vehicle value.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);

        run.Type("Vehicle value", "120000");
        var page = PageName(run);
        // The tokens are copied before the dictionary is cleared, so the same login can be put
        // back after the refused save.
        var tokens = run.Server.IxtaTokens.ToArray();
        run.Server.IxtaTokens.Clear();                                      // the login has expired: the save is refused (401)
        run.Tap("Continue");
        // A refused save leaves the user on the same page with the generic error text.
        Assert.Equal(page, PageName(run));
        Assert.Contains("The request could not be completed. Please try again.", run.Shown);
        foreach (var token in tokens) run.Server.IxtaTokens[token.Key] = token.Value;
        run.Tap("Continue");
        Assert.Equal("SummaryPage", PageName(run));
        // After the retry exactly one policy is stored, under the login's user, with the full
        // comprehensive type code and the image count the app sends.
        var stored = Assert.Single(run.Server.IxtaDexPolicyStore);
        Assert.Equal(User, stored.User);
        Assert.Equal("FC", stored.Body["PolTypCrcdPtype"]!.ToString());
        Assert.Equal(7, stored.Body["MobtPolImage"]!.AsArray().Count);
        Assert.Equal("A B D 1234", After(run, "Vehicle number"));
        Assert.Equal("Omar Al-Haddad", After(run, "Name"));
        Assert.Equal("100.00", After(run, "Road assistance amount"));
        Assert.Equal("965.69", After(run, "Total"));
        Assert.Equal("Unpaid", After(run, "Status"));

        // Pay opens the gateway page. Going back closes it, and the app then shows the payment
        // status page.
        run.Tap("Pay");
        Assert.Equal("OpenWebsitePage", PageName(run));                    // confirmed once the gateway page is closed
        run.Screen.Back();
        run.Platform.Settle();
        Assert.Equal("PayStatusPage", PageName(run));
        Assert.Contains("Payment status: UNPAID", run.Shown);
        var payment = Assert.Single(run.Server.IxtaDexPayments);
        // The server records one payment for the stored policy, with the status and amount that
        // the summary's total showed.
        Assert.Equal((stored.PolUid, "UNPAID", 965.69m), (payment.PolUid, payment.Status, payment.Amount));
    }

    [Fact]
    public void Download_saves_the_policy_files_as_pdfs_and_opens_them()
    {
        using var run = WithCamry();
        var uid = BuyPolicy(run);

        // Download saves the quotation as a PDF named after the PolUid and opens it. The OPEN line
        // that the platform prints carries a file URI.
        run.Tap("Download");
        Assert.Equal("PageDownload", PageName(run));
        Assert.Contains($"- Quotation-{uid}.pdf", run.Shown);
        var open = Assert.Single(run.Platform.Output, l => l.StartsWith("OPEN file:"));
        // Cuts "OPEN " off the printed line and turns the URI into a local path, so the saved
        // file's text can be checked.
        var text = File.ReadAllText(new Uri(open["OPEN ".Length..]).LocalPath);
        Assert.StartsWith("%PDF-", text);
        Assert.Contains($"Quotation number: {Quotation(run, uid)}", text);
    }

    [Fact]
    public void Certificate_of_a_running_policy_is_saved_as_a_pdf_and_one_of_an_ended_policy_refused_as_expired()
    {
        using var run = WithCamry();
        var uid = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(uid);
        var number = PolicyNo(run, uid);
        // A second policy is bought and issued two years back, which gives the list a Renew button
        // for the ended policy later on.
        run.Server.IssueIxtaDexPolicy(BuyPolicy(run), Today.AddYears(-2));

        ToTabs(run);
        run.Tap("Policies");
        run.Tap(number);
        run.Tap("Policy certificate");
        Assert.Equal("PolicyCertificatePage", PageName(run));
        // Snapshots the certificate files already on disk, so that the set difference after the
        // tap finds just the file this tap saved.
        var before = Certificates();
        run.Tap("Download certificate");

        var saved = Assert.Single(Certificates().Except(before));
        // The saved certificate is deleted even when an assert fails, so later tests do not find a
        // stale file.
        try
        {
            var text = File.ReadAllText(saved);
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("Certificate of motor insurance", text);
            Assert.Contains($"Policy number: {number}", text);
            Assert.Contains("- 1", run.Shown);
        }
        finally { File.Delete(saved); }

        ToTabs(run);
        run.Tap("Policies");
        // Renew opens the ended policy. Its certificate download is refused with an alert and
        // writes no new file.
        run.Tap("Renew");
        run.Tap("Policy certificate");
        before = Certificates();
        run.Tap("Download certificate");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Error: This document has expired."));
        Assert.Empty(Certificates().Except(before));
    }

    [Fact]
    public void Vehicle_is_looked_up_by_plate_added_edited_listed_and_deleted()
    {
        // Logs in without WithCamry, so no vehicle exists until AddVehicle adds one with a single
        // photo.
        using var run = LoggedIn();
        StartPolicy(run);
        AddVehicle(run, Year, photos: 1);
        // AddVehicle's own Photo is disposed when it returns, which clears the photo path. This
        // second one keeps a photo available for the edit's save below.
        using var photo = new Photo();                                      // for the edit's save

        var vehicle = Assert.Single(run.Server.IxtaDexVehicles);
        Assert.Equal((User, "White", "JTNB11HK203456789", 1), (vehicle.User, vehicle.VehColor, vehicle.VehChasisNo, vehicle.Photos.Count));
        Assert.Contains($"{Camry} {Year}", run.Shown);

        run.Tap("View");
        Assert.Equal("EditVehicle", PageName(run));
        // Reads the value from the Owner ID entry's line, the text after ": ".
        Assert.Equal("1012345678", run.Screen.Lines().Single(l => l.Text.StartsWith("Entry (Owner ID")).Text.Split(": ")[1]);
        run.Tap("Black");
        run.Tap("Save");
        WaitFor(run, "NewInsurancePolicyPage");
        // Reads the same server record taken before the edit. The edit changed its colour and
        // added a second photo.
        Assert.Equal(("Black", 2), (vehicle.VehColor, vehicle.Photos.Count));

        run.Tap("Delete");
        Assert.Empty(run.Server.IxtaDexVehicles);
        Assert.DoesNotContain(Camry, run.Shown);
    }

    [Fact]
    public void Drivers_are_added_updated_and_deleted()
    {
        using var run = LoggedIn();
        StartPolicy(run);
        // Add driver, picked from the Driver drop-down, opens the driver form.
        Choose(run, "Driver", "Add driver");
        Assert.Equal("AddingDriverPage", PageName(run));
        Assert.Contains("Select nationality", run.Shown);                  // the new driver's defaults, loaded after the page binds
        run.Type("Name", "Omar Al-Haddad");
        run.Type("Driver's ID", "1012345678");
        run.Type("Mobile number", "501234567");
        run.Type("E-mail", "omar@example.com");
        run.Tap("Save");

        // Saving a new driver lands on the drivers list and stores one driver under the login's
        // user.
        Assert.Equal("DriversListPage", PageName(run));
        var driver = Assert.Single(run.Server.IxtaDexDrivers);
        Assert.Equal((User, "1012345678", "501234567"), (driver.User, driver.UsrdrIdNo, driver.UsrdrMobile));
        Assert.Contains("- Omar Al-Haddad", run.Shown);

        // Tapping the listed driver reopens the form filled with the stored values. A save then
        // updates that driver rather than adding another.
        run.Tap("Omar Al-Haddad");
        Assert.Equal("AddingDriverPage", PageName(run));
        Assert.Contains("Entry (Mobile number): 501234567", run.Shown);
        run.Type("Name", "Omar A. Haddad");
        run.Tap("Save");
        Assert.Equal("Omar A. Haddad", Assert.Single(run.Server.IxtaDexDrivers).UsrdrName);
        Assert.Contains("- Omar A. Haddad", run.Shown);

        run.Tap("Delete");
        Assert.Empty(run.Server.IxtaDexDrivers);
        Assert.DoesNotContain("Omar A. Haddad", run.Shown);
    }

    // ---- the rules ----

    [Fact]
    public void Full_comprehensive_is_refused_for_a_vehicle_older_than_five_years_and_third_party_is_not()
    {
        // A year made six years before today's year, older than full comprehensive accepts.
        var made = (Today.Year - 6).ToString(CultureInfo.InvariantCulture);
        using var run = WithCamry(made);
        // The server refuses the save, so BuyPolicy finds no new policy, returns 0, and the page
        // stays on the new policy form.
        BuyPolicy(run, year: made);
        Assert.Equal("NewInsurancePolicyPage", PageName(run));
        Assert.Contains("The request could not be completed. Please try again.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);

        // On the same form, switching to third party liability lets the same vehicle through.
        Choose(run, "Type of insurance", "Third party liability");
        run.Tap("Continue");
        Assert.Equal("SummaryPage", PageName(run));
        Assert.Equal("TPL", Assert.Single(run.Server.IxtaDexPolicyStore).Body["PolTypCrcdPtype"]!.ToString());
    }

    [Fact]
    public void Period_dates_and_owner_age_are_checked_by_the_app()
    {
        // A registry person born exactly eighteen years ago, who passes the driver lookup but is
        // under the owner age that the app requires.
        using var run = LoggedIn(s => s.Seed.IxtaDexPolicies.CivilRegistry.Add(
            new IxtaDexPerson { Id = "1099999990", Name = "Teen Driver", BirthDate = Today.AddYears(-18), Nationality = "SA" }));
        StartPolicy(run);
        AddDriver(run, "Teen Driver", "1099999990");
        AddVehicle(run, Year, photos: 1);
        // Continue with nothing chosen stops first at the missing driver.
        run.Tap("Continue");
        Assert.Contains("Please select a driver.", run.Shown);

        run.Screen.Check("CheckBox");
        Choose(run, "Driver", "Teen Driver");
        Choose(run, "Vehicle", $"{Camry} {Year}");
        Choose(run, "Type of insurance", "Third party liability");
        run.Type("Vehicle value", "60000");

        // The start date is thirty days out and the end date ten days out, so the start falls
        // after the end.
        SetDate(run, "Start date", "startDatePicker", Today.AddDays(30));
        SetDate(run, "End date", "endDatePicker", Today.AddDays(10));
        run.Tap("Continue");
        Assert.Contains("The start date must be before the end date.", run.Shown);

        SetDate(run, "Start date", "startDatePicker", Today.AddDays(1));
        // From tomorrow to 367 days out is a 366-day span, one day longer than the app allows.
        SetDate(run, "End date", "endDatePicker", Today.AddDays(367));
        run.Tap("Continue");
        Assert.Contains("The policy period cannot be longer than one year.", run.Shown);

        // A valid period leaves the owner's age as the only failing check, and nothing is stored.
        SetDate(run, "End date", "endDatePicker", Today.AddDays(60));
        run.Tap("Continue");
        Assert.Contains("The owner must be at least 21 years old.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);
    }

    [Fact]
    public void Plate_lookup_gives_only_the_owners_plates_and_a_vehicle_must_be_one_plate_of_the_owner_kept_once()
    {
        using var run = LoggedIn();
        StartPolicy(run);
        AddVehicle(run, Year, photos: 1);
        // Keeps a photo available for the second vehicle form, because AddVehicle's Photo is
        // already disposed.
        using var photo = new Photo();
        ChooseAdd(run, "Vehicle", "Add car");

        // An owner ID with no plates produces a toast and an empty plate-letter picker.
        FillVehicle(run, "1099999999", Year);
        Assert.Contains(run.Platform.Output, l => l == "TOAST No plate is registered to owner ID 1099999999.");
        Assert.Contains("Picker (Plate letters): - [0 items]", run.Shown);
        run.Tap("Save");
        // Save with no plate picked raises an alert that lists the missing plate field. Printed
        // waits for the alert because it may appear after the tap settles.
        Printed(run, l => l.StartsWith("ALERT : Please fill in the vehicle details:") && l.Contains("Plate character"));

        // A registered owner ID reloads the lists, and the plate-letter picker then holds just
        // that owner's two plates.
        run.Type("Owner ID (CPR)", "1012345678");
        run.Type("Owner / company name", "Omar");
        Assert.Contains("Picker (Plate letters): - [2 items]", run.Shown);
        Assert.Equal(new[] { "A B D", "K L M" }, Picker(run, "Plate letters"));

        // These letters are one of the owner's plates, but the letter and number pair is not, so
        // the save is refused.
        run.Screen.Pick("Plate letters", "K L M");
        run.Screen.Pick("Plate number", "8642");
        run.Screen.Pick("Sequence number", "123456789");
        run.Screen.Pick("Serial number", "70992211");
        run.Tap("Save");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Plate K L M 8642 is not registered to owner ID 1012345678.");

        // The owner's plate that is already saved as a vehicle is refused as a duplicate, and the
        // server still holds one vehicle.
        run.Screen.Pick("Plate letters", "A B D");
        run.Screen.Pick("Plate number", "1234");
        run.Screen.Pick("Serial number", "70551100");
        run.Tap("Save");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Plate A B D 1234 is already one of your vehicles.");
        Assert.Single(run.Server.IxtaDexVehicles);
    }

    [Fact]
    public void Driver_must_be_in_the_civil_registry()
    {
        using var run = LoggedIn();
        StartPolicy(run);
        ChooseAdd(run, "Driver", "Add driver");
        run.Type("Name", "Nobody");
        run.Type("Driver's ID", "1000000001");
        run.Type("Mobile number", "500000000");
        // Counts the requests before the save, so only the requests the save sends are searched
        // for the 400 from the driver add.
        var sent = run.Requests.Count;
        run.Tap("Save");
        Assert.Contains("POST /api/Driver/Add 400", run.Requests.Skip(sent));
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Error: The driver could not be added."));
    }

    // ---- private helpers ----

    /// The app after the test user logs in and, on a new policy's page, adds the owner as a driver and the
    /// owner's Camry made in the year given (last year's by default) with the five photos a policy needs.
    static IxtaDexRun WithCamry(string made = null)
    {
        var run = LoggedIn();
        StartPolicy(run);
        // The owner's own ID is used as the driver, so BuyPolicy's default driver name can pick
        // this driver.
        AddDriver(run, "Omar Al-Haddad", "1012345678");
        AddVehicle(run, made ?? Year, photos: 5);
        return run;
    }

    /// From the new policy page: Add driver, the driver's form, Save, and back past the driver list and form.
    static void AddDriver(IxtaDexRun run, string name, string id)
    {
        ChooseAdd(run, "Driver", "Add driver");
        run.Type("Name", name);
        run.Type("Driver's ID", id);
        // The mobile number is "5" followed by the ID's last eight digits, so "1012345678" gives
        // "512345678".
        run.Type("Mobile number", "5" + id[^8..]);
        run.Type("E-mail", "driver@example.com");
        run.Tap("Save");
        // Save leaves the driver list and form on the navigation stack, so Back repeats until the
        // new policy page is on top.
        while (PageName(run) != "NewInsurancePolicyPage")
        {
            run.Screen.Back();
            run.Platform.Settle();
        }
    }

    /// From the new policy page: Add car, the owner's Camry on the vehicle form, Save with a photo; each save after
    /// it (View, Save) uploads one more photo, up to photos.
    static void AddVehicle(IxtaDexRun run, string made, int photos)
    {
        // The photo exists and the media path points at it for every save in this method;
        // disposing it at the end clears the path.
        using var photo = new Photo();
        ChooseAdd(run, "Vehicle", "Add car");
        FillVehicle(run, "1012345678", made);
        run.Screen.Pick("Plate letters", "A B D");
        run.Screen.Pick("Plate number", "1234");
        run.Screen.Pick("Sequence number", "123456789");
        run.Screen.Pick("Serial number", "70551100");
        run.Tap("Save");
        WaitFor(run, "NewInsurancePolicyPage");
        // The first save already uploaded one photo, so photos: 5 runs four View and Save rounds,
        // each adding one.
        for (var i = 1; i < photos; i++)
        {
            run.Tap("View");
            run.Tap("Save");
            WaitFor(run, "NewInsurancePolicyPage");
        }
        Assert.Equal(photos, run.Server.IxtaDexVehicles.Single().Photos.Count);
    }

    /// From the dashboard, a new policy with a three-month period from tomorrow.
    static void StartPolicy(IxtaDexRun run)
    {
        ToTabs(run);
        run.Tap("Dashboard");
        run.Tap("Buy a new policy");
        Assert.Equal("NewInsurancePolicyPage", PageName(run));
        // The period runs from tomorrow to ninety-one days out, and both date pickers are set
        // explicitly after Duration is chosen.
        ChoosePeriod(run, "Three months", Today.AddDays(1), Today.AddDays(91));
    }

    /// Buys a policy through the new policy page (the driver is the owner) and continues to its summary; its PolUid.
    static long BuyPolicy(IxtaDexRun run, string vehicle = Camry, string driver = "Omar Al-Haddad", string type = "Full comprehensive",
        string value = "120000", bool rsa = false, string year = null)
    {
        // Counts the stored policies first, so a refused save is told apart from a new record and
        // reported as 0.
        var count = run.Server.IxtaDexPolicyStore.Count;
        StartPolicy(run);
        run.Screen.Check("CheckBox");
        Choose(run, "Driver", driver);
        Choose(run, "Vehicle", $"{vehicle} {year ?? Year}");
        Choose(run, "Type of insurance", type);
        // A null value leaves the vehicle value empty.
        if (value != null) run.Type("Vehicle value", value);
        if (rsa) run.Tap("Roadside assistance");
        run.Tap("Continue");
        return run.Server.IxtaDexPolicyStore.Count > count ? run.Server.IxtaDexPolicyStore.Last().PolUid : 0;
    }

    /// Opens the drop-down under the header (the line after it is its value, which takes the tap) and taps the item.
    static void Choose(IxtaDexRun run, string header, string item)
    {
        var lines = run.Screen.Lines();
        // Lines is indexed from zero, while the number passed to Tap appears to count from one, as
        // SetDate's +1 also does. So +2 names the line after the header: a header at index 4 taps
        // "6".
        run.Tap((lines.FindIndex(l => l.Text == header) + 2).ToString(CultureInfo.InvariantCulture));
        run.Tap(item);
    }

    /// The drop-down's add button, the drop-down opened first unless an earlier add left it open.
    static void ChooseAdd(IxtaDexRun run, string header, string add)
    {
        // An open drop-down shows its add button as "[ Add ... ]". When that line is on screen the
        // button is tapped directly instead of opening the drop-down again.
        if (run.Screen.Lines().Any(l => l.Text == $"[ {add} ]")) run.Tap(add);
        else Choose(run, header, add);
    }

    static void ChoosePeriod(IxtaDexRun run, string period, DateTime from, DateTime to)
    {
        Choose(run, "Duration", period);
        SetDate(run, "Start date", "startDatePicker", from);
        SetDate(run, "End date", "endDatePicker", to);
    }

    /// Taps the date's row (which shows its picker) and picks the day.
    static void SetDate(IxtaDexRun run, string row, string picker, DateTime day)
    {
        run.Tap(row);
        // Finds the picker by its name on the current page, then its line number on screen by the
        // same one-based offset. The day is entered as dd/MM/yyyy in the invariant culture.
        var element = run.Screen.Page.FindByName<DatePicker>(picker);
        var line = run.Screen.Lines().FindIndex(l => l.Element == element) + 1;
        run.Screen.Date(line.ToString(CultureInfo.InvariantCulture), day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        run.Platform.Settle();
    }

    /// The vehicle form up to its plates: owner ID and name (leaving the ID loads the lists again), nationality (which
    /// looks the ID's plates up), class of use (through its search), type, the year made, model and colour.
    static void FillVehicle(IxtaDexRun run, string ownerId, string made)
    {
        // This helper must start on the vehicle form; the assert fails early when the drop-down
        // did not open it.
        Assert.Equal("EditVehicle", PageName(run));
        run.Type("Owner ID (CPR)", ownerId);
        run.Type("Owner / company name", "Omar Al-Haddad");
        run.Tap("Vehicle nationality");
        run.Tap("Saudi Arabia");
        // The first tap opens the class-of-use search, and the second picks Private from its
        // results.
        run.Tap("Private");
        run.Tap("Private");
        run.Tap("Saloon");
        run.Tap(made);
        run.Tap("Toyota Camry");
        run.Tap("White");
    }

    /// <summary>
    /// The items of the one picker with this title; Single throws when no picker or more than one
    /// has it.
    /// </summary>
    static List<string> Picker(IxtaDexRun run, string title) =>
        ((Picker)run.Screen.Lines().Single(l => l.Element is Picker p && p.Title == title).Element).Items.ToList();

    /// Waits out the vehicle form's pause after a save (it shows its toast, then goes back).
    static void WaitFor(IxtaDexRun run, string page)
    {
        // Allows up to eight seconds for the form's toast and return. A failure reports the page
        // that was reached.
        Assert.True(run.Platform.RunUntil(() => PageName(run) == page, 8000), PageName(run));
        run.Platform.Settle();
    }

    static string PageName(IxtaDexRun run) => run.Screen.Page.GetType().Name;

    /// The file of the one image the page shows (the screen lists no plain image).
    static string Advert(IxtaDexRun run) =>
        (run.Screen.Page.Descendants().OfType<Image>().Single(i => i.IsVisible).Source as FileImageSource)?.File;

    /// Back to the home tabs, as the back button takes a user.
    static void ToTabs(IxtaDexRun run)
    {
        // More than one page on the stack means pages are pushed over the home tabs.
        while (run.App.MainPage.Navigation.NavigationStack.Count > 1)
        {
            run.Screen.Back();
            run.Platform.Settle();
        }
    }

    /// Waits until a line the app prints (dialogs, toasts) matches.
    static void Printed(IxtaDexRun run, Func<string, bool> line) =>
        Assert.True(run.Platform.RunUntil(() => run.Platform.Output.Any(line), 3000), string.Join("\n", run.Platform.Output));

    /// The text of the line after the label.
    static string After(IxtaDexRun run, string label)
    {
        var lines = run.Screen.Lines();
        // The value is the line right after the label's line.
        return lines[lines.FindIndex(l => l.Text == label) + 1].Text;
    }

    /// <summary>
    /// Single throws for a PolUid with no stored policy, such as the 0 that BuyPolicy returns for a
    /// refused save.
    /// </summary>
    static string PolicyNo(IxtaDexRun run, long uid) => run.Server.IxtaDexPolicyStore.Single(p => p.PolUid == uid).PolicyNo;

    static string Quotation(IxtaDexRun run, long uid) => run.Server.IxtaDexPolicyStore.Single(p => p.PolUid == uid).Body["PolQuotNo"]!.ToString();

    /// Where the certificate page saves its PDFs (the app's documents folder).
    static string[] Certificates()
    {
        // Falls back to the temp folder when no personal folder is defined. A missing folder gives
        // an empty list, so the set difference stays empty.
        var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        if (string.IsNullOrEmpty(folder)) folder = Path.GetTempPath();
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "Certificate_*.pdf") : Array.Empty<string>();
    }

    /// A photo the gallery and camera stand-in hand out while it lives.
    sealed class Photo : IDisposable
    {
        /// <summary>
        /// A new name for each instance, so two Photos alive at once write separate files.
        /// </summary>
        readonly string _path = Path.Combine(Path.GetTempPath(), $"vehicle-{Guid.NewGuid():N}.png");

        public Photo()
        {
            // Writes the fixed image bytes to the file and points the media plugin's PhotoPath at
            // it, so gallery and camera picks return this file.
            File.WriteAllBytes(_path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4IacBRAwQCgAgFgQ5YebC6gAAAABJRU5ErkJggg=="));
            Plugin.Media.CrossMedia.PhotoPath = _path;
        }

        public void Dispose()
        {
            // Clears the path before deleting the file, so no later pick is handed a file that no
            // longer exists.
            Plugin.Media.CrossMedia.PhotoPath = null;
            File.Delete(_path);
        }
    }
}
