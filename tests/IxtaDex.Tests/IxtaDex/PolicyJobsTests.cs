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

/// 001's policy jobs (I11-I20) from the app's start through its pages against the back-end stand-in, then the rules
/// they rest on: premiums, periods and dates, plates, drivers, search and certificates.
public class PolicyJobsTests
{
    /// The login's token; the server takes the user a token belongs to (until 001's accounts say whose it is, the token
    /// itself names its user).
    const string User = IxtaDexRun.FullMobile;

    static readonly DateTime Today = DateTime.Today;
    static readonly string Year = (Today.Year - 1).ToString(CultureInfo.InvariantCulture);
    const string Camry = "A B D 1234 Toyota Camry";
    const string Patrol = "K L M 8642 Nissan Patrol";

    // ---- the jobs ----

    [Fact]
    public void I11_home_finds_the_users_policies_and_the_search_bar_filters_them()
    {
        using var run = LoggedIn(Garage);
        var issued = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(issued);
        BuyPolicy(run);
        var number = PolicyNo(run, issued);

        ToTabs(run);
        run.Tap("Home");
        run.Tap("Find insurance policy");
        Assert.Equal("FindInsurancePolicyPage", PageName(run));
        Assert.Contains(number, run.Shown);
        Assert.Equal(2, run.Screen.Lines().Count(l => l.Text == "- " + "Full comprehensive" || l.Text == "- " + number));

        run.Type("Search by plate number or policy number.", number);
        Assert.Contains(number, run.Shown);
        Assert.DoesNotContain("- Full comprehensive", run.Shown);
    }

    [Fact]
    public void I12_search_by_plate_finds_the_policies_of_that_vehicle()
    {
        using var run = LoggedIn(Garage);
        BuyPolicy(run, vehicle: Camry);
        var patrol = BuyPolicy(run, vehicle: Patrol);

        ToTabs(run);
        run.Tap("Home");
        run.Tap("Find insurance policy");
        run.Tap("Find policy");
        Assert.Equal("SearchPolicyPage", PageName(run));
        run.Tap("Nationality");
        run.Tap("Saudi Arabia");
        run.Type("Registration number", "223344556");
        run.Tap("Search");

        Assert.Equal("SearchPolicyResultsPage", PageName(run));
        var found = run.Screen.Lines().Where(l => l.Text.StartsWith("- ")).Select(l => l.Text[2..]).ToList();
        Assert.Equal(new[] { Quotation(run, patrol) }, found);
    }

    [Fact]
    public void I13_dashboard_shows_the_running_policies_and_its_menu_opens_the_bought_policies()
    {
        using var run = LoggedIn(Garage);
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
        Assert.Single(run.Screen.Lines(), l => l.Text == "- " + PolicyNo(run, issued));
        Assert.Equal("ads_placeholder.png", Advert(run));

        run.Tap("...");
        run.Tap("Bought Policy");
        Assert.Equal("PoliciesPage", PageName(run));
        Assert.Contains(PolicyNo(run, issued), run.Shown);
    }

    [Fact]
    public void I14_policy_list_shows_active_pending_and_expired_policies_and_renew_opens_the_expired_one()
    {
        using var run = LoggedIn(Garage);
        var active = BuyPolicy(run);
        var expired = BuyPolicy(run, vehicle: Patrol);
        BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(active);
        run.Server.IssueIxtaDexPolicy(expired, Today.AddYears(-2));

        ToTabs(run);
        run.Tap("Policies");
        var lines = run.Screen.Lines().Select(l => l.Text).ToList();
        int Section(string name) => lines.IndexOf(name);
        Assert.True(Section("Active policies") < lines.IndexOf("- " + PolicyNo(run, active)));
        Assert.True(lines.IndexOf("- " + PolicyNo(run, active)) < Section("Pending"));
        Assert.Equal("- Full comprehensive", lines[Section("Pending") + 1]);
        Assert.Equal("- " + PolicyNo(run, expired), lines[Section("Expired") + 1]);

        run.Tap("Renew");
        Assert.Equal("MotorInsurancePolicyDetailsPage", PageName(run));
        Assert.Equal("EXPIRED", After(run, "Status"));
        Assert.Equal(PolicyNo(run, expired), After(run, "Policy number"));
    }

    [Fact]
    public void I15_new_motor_policy_is_priced_and_stored_by_the_server()
    {
        using var run = LoggedIn(Garage);
        run.Tap("Dashboard");
        run.Tap("Buy a new policy");
        ChoosePeriod(run, "Three months", Today.AddDays(1), Today.AddDays(91));
        run.Screen.Check("CheckBox");
        Choose(run, "Driver", "Omar Al-Haddad");
        Choose(run, "Vehicle", $"{Camry} {Year}");
        Choose(run, "Type of insurance", "Full comprehensive");
        run.Tap("Roadside assistance");

        run.Tap("Continue");
        Assert.Contains("Please enter the vehicle value.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);

        run.Type("Vehicle value", "120000");
        var page = PageName(run);
        var tokens = run.Server.IxtaTokens.ToArray();
        run.Server.IxtaTokens.Clear();                                      // the login has expired: the save is refused (401)
        run.Tap("Continue");
        Assert.Equal(page, PageName(run));
        Assert.Contains("The request could not be completed. Please try again.", run.Shown);
        foreach (var token in tokens) run.Server.IxtaTokens[token.Key] = token.Value;
        run.Tap("Continue");
        Assert.Equal("SummaryPage", PageName(run));
        var stored = Assert.Single(run.Server.IxtaDexPolicyStore);
        Assert.Equal(User, stored.User);
        Assert.Equal(839.73, Num(stored, "PolNetFcPrem"), 2);
        Assert.Equal(125.96, Num(stored, "PolNetPremFcVat"), 2);
        Assert.Equal("FC", stored.Body["PolTypCrcdPtype"]!.ToString());
        Assert.Equal(7, stored.Body["MobtPolImage"]!.AsArray().Count);
        Assert.False(stored.Paid);
    }

    [Fact]
    public void I16_summary_shows_the_stored_policy_and_pay_leaves_it_unpaid()
    {
        using var run = LoggedIn(Garage);
        var uid = BuyPolicy(run, rsa: true);

        Assert.Equal("SummaryPage", PageName(run));
        Assert.Equal("A B D 1234", After(run, "Vehicle number"));
        Assert.Equal("Omar Al-Haddad", After(run, "Name"));
        Assert.Equal("100.00", After(run, "Road assistance amount"));
        Assert.Equal("965.69", After(run, "Total"));
        Assert.Equal("Unpaid", After(run, "Status"));

        run.Tap("Pay");
        Assert.Equal("PayStatusPage", PageName(run));
        Assert.Contains("Payment status: UNPAID", run.Shown);
        var payment = Assert.Single(run.Server.IxtaDexPayments);
        Assert.Equal((uid, "UNPAID", 965.69m), (payment.PolUid, payment.Status, payment.Amount));
        Assert.False(run.Server.IxtaDexPolicyStore.Single().Paid);
    }

    [Fact]
    public void I17_download_saves_the_policy_files_as_pdfs_and_opens_them()
    {
        using var run = LoggedIn(Garage);
        var uid = BuyPolicy(run);

        run.Tap("Download");
        Assert.Equal("PageDownload", PageName(run));
        Assert.Contains($"- Quotation-{uid}.pdf", run.Shown);
        var open = Assert.Single(run.Platform.Output, l => l.StartsWith("OPEN file:"));
        var text = File.ReadAllText(new Uri(open["OPEN ".Length..]).LocalPath);
        Assert.StartsWith("%PDF-", text);
        Assert.Contains($"Quotation number: {Quotation(run, uid)}", text);
    }

    [Fact]
    public void I18_certificate_of_a_running_policy_is_saved_as_a_pdf()
    {
        using var run = LoggedIn(Garage);
        var uid = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(uid);
        var number = PolicyNo(run, uid);

        ToTabs(run);
        run.Tap("Policies");
        run.Tap(number);
        run.Tap("Policy certificate");
        Assert.Equal("PolicyCertificatePage", PageName(run));
        var before = Certificates();
        run.Tap("Download certificate");

        var saved = Assert.Single(Certificates().Except(before));
        try
        {
            var text = File.ReadAllText(saved);
            Assert.StartsWith("%PDF-", text);
            Assert.Contains("Certificate of motor insurance", text);
            Assert.Contains($"Policy number: {number}", text);
            Assert.Contains("- 1", run.Shown);
        }
        finally { File.Delete(saved); }
    }

    [Fact]
    public void I19_vehicle_is_looked_up_by_plate_added_edited_listed_and_deleted()
    {
        using var run = LoggedIn();
        using var photo = new Photo();
        StartPolicy(run);
        Choose(run, "Vehicle", "Add car");
        FillVehicle(run, "1012345678");
        run.Screen.Pick("Plate letters", "A B D");
        run.Screen.Pick("Plate number", "1234");
        run.Screen.Pick("Sequence number", "123456789");
        run.Screen.Pick("Serial number", "70551100");
        run.Tap("Save");
        WaitFor(run, "NewInsurancePolicyPage");

        var vehicle = Assert.Single(run.Server.IxtaDexVehicles);
        Assert.Equal((User, "White", "JTNB11HK203456789", 1), (vehicle.User, vehicle.VehColor, vehicle.VehChasisNo, vehicle.Photos.Count));
        Assert.Contains($"{Camry} {Year}", run.Shown);

        run.Tap("View");
        Assert.Equal("EditVehicle", PageName(run));
        Assert.Equal("1012345678", run.Screen.Lines().Single(l => l.Text.StartsWith("Entry (Owner ID")).Text.Split(": ")[1]);
        run.Tap("Black");
        run.Tap("Save");
        WaitFor(run, "NewInsurancePolicyPage");
        Assert.Equal(("Black", 2), (vehicle.VehColor, vehicle.Photos.Count));

        run.Tap("Delete");
        Assert.Empty(run.Server.IxtaDexVehicles);
        Assert.DoesNotContain(Camry, run.Shown);
    }

    [Fact]
    public void I20_drivers_are_added_updated_and_deleted()
    {
        using var run = LoggedIn();
        StartPolicy(run);
        Choose(run, "Driver", "Add driver");
        Assert.Equal("AddingDriverPage", PageName(run));
        run.Type("Name", "Omar Al-Haddad");
        run.Type("Driver's ID", "1012345678");
        run.Type("Mobile number", "501234567");
        run.Type("E-mail", "omar@example.com");
        run.Tap("Save");

        Assert.Equal("DriversListPage", PageName(run));
        var driver = Assert.Single(run.Server.IxtaDexDrivers);
        Assert.Equal((User, "1012345678", "501234567"), (driver.User, driver.UsrdrIdNo, driver.UsrdrMobile));
        Assert.Contains("- Omar Al-Haddad", run.Shown);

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

    /// Over 90 days: TPL saloon 750 a year, FC 2.5% of the value at least 1500 a year, a driver under 25 +25%,
    /// roadside assistance 100, VAT 15%.
    [Theory]
    [InlineData("Third party liability", "60000", "Omar Al-Haddad", false, "184.93", "27.74", "212.67")]
    [InlineData("Full comprehensive", "40000", "Omar Al-Haddad", false, "369.86", "55.48", "425.34")]
    [InlineData("Full comprehensive", "120000", "Omar Al-Haddad", true, "739.73", "125.96", "965.69")]
    [InlineData("Third party liability", "60000", "Young Driver", false, "231.16", "34.67", "265.83")]
    public void Premium_is_computed_by_the_server_from_the_cover_value_period_driver_and_add_ons(
        string type, string value, string driver, bool rsa, string premium, string vat, string total)
    {
        using var run = LoggedIn(Garage);
        BuyPolicy(run, type: type, value: value, driver: driver, rsa: rsa);
        Assert.Equal("SummaryPage", PageName(run));
        Assert.Equal(premium, After(run, "Premium without services"));
        Assert.Equal(vat, After(run, "VAT"));
        Assert.Equal(total, After(run, "Total"));
    }

    [Fact]
    public void Full_comprehensive_is_refused_for_a_vehicle_older_than_five_years()
    {
        using var run = LoggedIn(s => { Garage(s); s.IxtaDexVehicles.First().MaidYearId = (Today.Year - 6).ToString(CultureInfo.InvariantCulture); });
        BuyPolicy(run);
        Assert.Equal("NewInsurancePolicyPage", PageName(run));
        Assert.Contains("The request could not be completed. Please try again.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);
    }

    [Fact]
    public void Period_dates_and_owner_age_are_checked_by_the_app_and_a_past_start_by_the_server()
    {
        using var run = LoggedIn(Garage);
        StartPolicy(run);
        run.Tap("Continue");
        Assert.Contains("Please select a driver.", run.Shown);

        run.Screen.Check("CheckBox");
        Choose(run, "Driver", "Omar Al-Haddad");
        Choose(run, "Vehicle", $"{Camry} {Year}");
        Choose(run, "Type of insurance", "Third party liability");
        run.Type("Vehicle value", "60000");

        SetDate(run, "Start date", "startDatePicker", Today.AddDays(30));
        SetDate(run, "End date", "endDatePicker", Today.AddDays(10));
        run.Tap("Continue");
        Assert.Contains("The start date must be before the end date.", run.Shown);

        SetDate(run, "Start date", "startDatePicker", Today.AddDays(1));
        SetDate(run, "End date", "endDatePicker", Today.AddDays(367));
        run.Tap("Continue");
        Assert.Contains("The policy period cannot be longer than one year.", run.Shown);

        SetDate(run, "Start date", "startDatePicker", Today.AddDays(-1));
        SetDate(run, "End date", "endDatePicker", Today.AddDays(60));
        run.Tap("Continue");
        Assert.Contains("The request could not be completed. Please try again.", run.Shown);

        SetDate(run, "Start date", "startDatePicker", Today.AddDays(1));
        Choose(run, "Driver", "Teen Driver");
        run.Tap("Continue");
        Assert.Contains("The owner must be at least 21 years old.", run.Shown);
        Assert.Empty(run.Server.IxtaDexPolicyStore);
    }

    [Fact]
    public void Plate_lookup_gives_only_the_owners_plates_and_a_vehicle_must_be_one_plate_of_the_owner_kept_once()
    {
        using var run = LoggedIn(Garage);
        using var photo = new Photo();
        StartPolicy(run);
        Choose(run, "Vehicle", "Add car");

        FillVehicle(run, "1099999999");
        Assert.Contains(run.Platform.Output, l => l == "TOAST No plate is registered to owner ID 1099999999.");
        Assert.Contains("Picker (Plate letters): - [0 items]", run.Shown);
        run.Tap("Save");
        Printed(run, l => l.StartsWith("ALERT : Please fill in the vehicle details:") && l.Contains("Plate character"));

        run.Type("Owner ID (CPR)", "1012345678");
        run.Type("Owner / company name", "Omar");
        Assert.Contains("Picker (Plate letters): - [2 items]", run.Shown);
        Assert.Equal(new[] { "A B D", "K L M" }, Picker(run, "Plate letters"));

        run.Screen.Pick("Plate letters", "K L M");
        run.Screen.Pick("Plate number", "8642");
        run.Screen.Pick("Sequence number", "123456789");
        run.Screen.Pick("Serial number", "70992211");
        run.Tap("Save");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Plate K L M 8642 is not registered to owner ID 1012345678.");

        run.Screen.Pick("Plate letters", "A B D");
        run.Screen.Pick("Plate number", "1234");
        run.Screen.Pick("Serial number", "70551100");
        run.Tap("Save");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Plate A B D 1234 is already one of your vehicles.");
        Assert.Equal(2, run.Server.IxtaDexVehicles.Count);
    }

    [Fact]
    public void Driver_must_be_in_the_civil_registry()
    {
        using var run = LoggedIn();
        StartPolicy(run);
        Choose(run, "Driver", "Add driver");
        run.Type("Name", "Nobody");
        run.Type("Driver's ID", "1000000001");
        run.Type("Mobile number", "500000000");
        run.Tap("Save");
        Assert.Contains(run.Platform.Output, l => l == "ALERT Error: The driver could not be added. [Ok/] -> Ok" || l.StartsWith("ALERT Error: The driver could not be added."));
        Assert.Empty(run.Server.IxtaDexDrivers);
    }

    [Fact]
    public void Search_needs_a_key_and_every_field_it_sets_must_match()
    {
        using var run = LoggedIn(Garage);
        BuyPolicy(run);
        ToTabs(run);
        run.Tap("Home");
        run.Tap("Find insurance policy");
        run.Tap("Find policy");
        run.Tap("Search");
        Assert.Contains(run.Platform.Output, l => l == "TOAST Search error");
        Assert.Equal("SearchPolicyPage", PageName(run));

        run.Tap("Nationality");
        run.Tap("Saudi Arabia");
        run.Type("Registration number", "123456789");
        run.Type("Owner ID (CPR)", "2098765432");
        run.Tap("Search");
        Assert.Equal("SearchPolicyResultsPage", PageName(run));
        Assert.Contains("No list found", run.Shown);
    }

    [Fact]
    public void Certificate_of_an_ended_policy_is_refused_as_expired()
    {
        using var run = LoggedIn(Garage);
        var uid = BuyPolicy(run);
        run.Server.IssueIxtaDexPolicy(uid, Today.AddYears(-2));

        ToTabs(run);
        run.Tap("Policies");
        run.Tap("Renew");
        run.Tap("Policy certificate");
        var before = Certificates();
        run.Tap("Download certificate");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Error: This document has expired."));
        Assert.Empty(Certificates().Except(before));
    }

    // ---- private helpers ----

    /// The user's two vehicles (last year's, five photos each) and drivers, as earlier use left them on the server;
    /// two more people in the civil registry: a driver of 22 and one of 18.
    static void Garage(Server s)
    {
        s.IxtaDexVehicles.Add(Vehicle(801, "A B D", "1234", "123456789", "70551100", "101", "Toyota", "Toyota Camry", "JTNB11HK203456789"));
        s.IxtaDexVehicles.Add(Vehicle(802, "K L M", "8642", "223344556", "70992211", "301", "Nissan", "Nissan Patrol", "KMHD84LF5MU112233"));
        s.Seed.IxtaDexPolicies.CivilRegistry.Add(new IxtaDexPerson { Id = "1088888888", Name = "Young Driver", BirthDate = Today.AddYears(-22), Nationality = "SA" });
        s.Seed.IxtaDexPolicies.CivilRegistry.Add(new IxtaDexPerson { Id = "1099999990", Name = "Teen Driver", BirthDate = Today.AddYears(-18), Nationality = "SA" });
        s.IxtaDexDrivers.Add(Driver(811, "Omar Al-Haddad", "1012345678"));
        s.IxtaDexDrivers.Add(Driver(812, "Young Driver", "1088888888"));
        s.IxtaDexDrivers.Add(Driver(813, "Teen Driver", "1099999990"));
    }

    static IxtaDexVehicle Vehicle(long srl, string letters, string number, string sequence, string serial, string model, string make, string modelName, string chassis)
    {
        var v = new IxtaDexVehicle
        {
            Vehuid = srl, User = User, OwnerId = "1012345678", VehRegNo = sequence, NationalityId = "10000", VehNationalityId = "10000",
            ClassOfUseId = "1", VehTypeId = "1", VehBodyType = "1", MaidYearId = Year, VehManfYear = Year, ModelId = model, VehModel = modelName,
            VehMake = make, ColourId = "1", VehColor = "White", PlateRef1 = letters, PlateRef2 = number, PlateRef3 = "1", VehPlateType = "1",
            PlateRef10 = sequence, PlateRef20 = serial, VehPlateNo = $"{letters} {number}", VehChasisNo = chassis,
        };
        for (var i = 1; i <= 5; i++) v.Photos.Add(new IxtaDexPhoto($"side{i}.jpg", new byte[] { 0xFF, 0xD8, (byte)i }, Today));
        return v;
    }

    static IxtaDexDriver Driver(long srl, string name, string id) =>
        new() { UsrdrSrlNo = srl, User = User, UsrdrName = name, UsrdrIdNo = id, UsrdrMobile = "5" + id[^8..], UsrdrEmail = "driver@example.com" };

    /// From the dashboard, a new policy with a three-month period from tomorrow.
    static void StartPolicy(IxtaDexRun run)
    {
        ToTabs(run);
        run.Tap("Dashboard");
        run.Tap("Buy a new policy");
        Assert.Equal("NewInsurancePolicyPage", PageName(run));
        ChoosePeriod(run, "Three months", Today.AddDays(1), Today.AddDays(91));
    }

    /// Buys a policy through the new policy page (the driver is the owner) and continues to its summary; its PolUid.
    static long BuyPolicy(IxtaDexRun run, string vehicle = Camry, string driver = "Omar Al-Haddad", string type = "Full comprehensive",
        string value = "120000", bool rsa = false)
    {
        var count = run.Server.IxtaDexPolicyStore.Count;
        StartPolicy(run);
        run.Screen.Check("CheckBox");
        Choose(run, "Driver", driver);
        Choose(run, "Vehicle", $"{vehicle} {Year}");
        Choose(run, "Type of insurance", type);
        if (value != null) run.Type("Vehicle value", value);
        if (rsa) run.Tap("Roadside assistance");
        run.Tap("Continue");
        return run.Server.IxtaDexPolicyStore.Count > count ? run.Server.IxtaDexPolicyStore.Last().PolUid : 0;
    }

    /// Opens the drop-down under the header (the line after it is its value, which takes the tap) and taps the item.
    static void Choose(IxtaDexRun run, string header, string item)
    {
        var lines = run.Screen.Lines();
        run.Tap((lines.FindIndex(l => l.Text == header) + 2).ToString(CultureInfo.InvariantCulture));
        run.Tap(item);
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
        var element = run.Screen.Page.FindByName<DatePicker>(picker);
        var line = run.Screen.Lines().FindIndex(l => l.Element == element) + 1;
        run.Screen.Date(line.ToString(CultureInfo.InvariantCulture), day.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
        run.Platform.Settle();
    }

    /// The vehicle form up to its plates: owner ID and name (leaving the ID loads the lists again), nationality (which
    /// looks the ID's plates up), class of use (through its search), type, last year, model and colour.
    static void FillVehicle(IxtaDexRun run, string ownerId)
    {
        Assert.Equal("EditVehicle", PageName(run));
        run.Type("Owner ID (CPR)", ownerId);
        run.Type("Owner / company name", "Omar Al-Haddad");
        run.Tap("Vehicle nationality");
        run.Tap("Saudi Arabia");
        run.Tap("Private");
        run.Tap("Private");
        run.Tap("Saloon");
        run.Tap(Year);
        run.Tap("Toyota Camry");
        run.Tap("White");
    }

    static List<string> Picker(IxtaDexRun run, string title) =>
        ((Picker)run.Screen.Lines().Single(l => l.Element is Picker p && p.Title == title).Element).Items.ToList();

    /// Waits out the vehicle form's pause after a save (it shows its toast, then goes back).
    static void WaitFor(IxtaDexRun run, string page)
    {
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
        return lines[lines.FindIndex(l => l.Text == label) + 1].Text;
    }

    static string PolicyNo(IxtaDexRun run, long uid) => run.Server.IxtaDexPolicyStore.Single(p => p.PolUid == uid).PolicyNo;

    static string Quotation(IxtaDexRun run, long uid) => run.Server.IxtaDexPolicyStore.Single(p => p.PolUid == uid).Body["PolQuotNo"]!.ToString();

    static double Num(IxtaDexPolicy p, string name) => double.Parse(p.Body[name]!.ToString(), CultureInfo.InvariantCulture);

    /// Where the certificate page saves its PDFs (the app's documents folder).
    static string[] Certificates()
    {
        var folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        if (string.IsNullOrEmpty(folder)) folder = Path.GetTempPath();
        return Directory.Exists(folder) ? Directory.GetFiles(folder, "Certificate_*.pdf") : Array.Empty<string>();
    }

    /// A photo the gallery and camera stand-in hand out while it lives.
    sealed class Photo : IDisposable
    {
        readonly string _path = Path.Combine(Path.GetTempPath(), $"vehicle-{Guid.NewGuid():N}.png");

        public Photo()
        {
            File.WriteAllBytes(_path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAAEElEQVR4nGM4IacBRAwQCgAgFgQ5YebC6gAAAABJRU5ErkJggg=="));
            Plugin.Media.CrossMedia.PhotoPath = _path;
        }

        public void Dispose()
        {
            Plugin.Media.CrossMedia.PhotoPath = null;
            File.Delete(_path);
        }
    }
}
