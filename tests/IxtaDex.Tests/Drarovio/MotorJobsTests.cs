/*
 * Drives 003's motor and bike jobs end to end: each test builds its own DrarovioRun, taps and
 * types on numbered screen lines, and then checks three things: the rendered text, the platform's
 * ALERT/OPEN output, and the quotes the server holds for the insured. SavedMotorQuote strings
 * together Guest, Step1, three cover toggles and Steps2To4, leaves the app on MotorSummaryPage and
 * returns the quote's PolUid. Tests that need a policy pass that PolUid to IssuePolicy before
 * SignIn, so the signed-in pages are opened only after the policy exists.
 */
using Xamarin.Forms;
using Xunit;
using static DrarovioRun;

/// 003's motor and bike jobs from the app's start through its own pages, against the local server.
public class MotorJobsTests
{
    /// <summary>
    /// Step1 enters this ID as the insured, so QuotesOf(Qid) finds the quotes these tests save.
    /// </summary>
    const string Qid = DrarovioRun.Qid;                            // the quotes' insured is the test user

    // ---- one per job ----

    [Fact]
    public void Product_home_counts_policies_and_renewals_opens_benefits_claim_and_a_new_quote()
    {
        // The using declaration disposes the run's server when the test ends; each test starts its
        // own server on a free port.
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        // An issue date of one year ago plus ten days makes the policy count both as a current
        // policy and as a renewal, as the next assert expects.
        run.Server.IssuePolicy(uid, DateTime.Today.AddYears(-1).AddDays(10));
        SignIn(run);
        run.Tap("Motor Insurance");
        // Only lines whose whole text is "1" are picked, so the two counters are told apart from
        // any other text containing a 1.
        Assert.Equal(new[] { "1", "1" }, run.Screen.Lines().Where(l => l.Text is "1").Select(l => l.Text));   // my policies, my renewals
        run.Tap("VIEW BENEFITS");
        // Opening a URL shows up in the platform output as "OPEN " followed by the address.
        Assert.Contains("OPEN https://insure.example/Content/Documents/Motor_Insurance_Benefits.pdf", run.Platform.Output);
        run.Tap("CLAIM");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("OPEN whatsapp://send?phone="));
        run.Tap("BUY INSURANCE");
        Assert.Equal("MotorPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Motor_quote_with_two_covers_chosen_is_saved_priced_by_the_server_and_summarised()
    {
        using var run = new DrarovioRun();
        Guest(run, "Motor Insurance");
        Step1(run, "Toyota", "Land Cruiser", Year(4), "150000", Qid);
        Assert.Contains("QAR 4,500.00", run.Shown);                 // own damage: 3% of 150,000 at 4 years
        // Given only "COMPREHENSIVE", CheckAfter toggles the product's own check box; the next two
        // calls start from that product's line and toggle the covers under it.
        CheckAfter(run, "COMPREHENSIVE");
        CheckAfter(run, "COMPREHENSIVE", "Roadside Assistance");
        CheckAfter(run, "COMPREHENSIVE", "Personal Accident (Driver)");
        Steps2To4(run);
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        var shown = run.Shown;
        Assert.Contains("QAR 5,500.00", shown);                     // 4,500 + third party 750 + 100 + 150
        Assert.Contains("JTMHV05J604123456", shown);
        Assert.Contains("Personal Accident (Driver)", shown);
        Assert.DoesNotContain("Off-road Cover", shown);
        // "Q" is the status of a saved, unpaid quote; saving it produced exactly one quote.
        Assert.Equal("Q", run.Server.QuotesOf(Qid).Single().Status);
    }

    [Fact]
    public void Bike_quote_offers_third_party_only_and_is_saved()
    {
        // The configure action runs before the app starts, so the test user already exists when
        // LogIn asks for an OTP.
        using var run = new DrarovioRun(server => AddUser(server));
        run.LogIn();
        run.Tap("Product_Byke.png");
        Step1(run, "Yamaha", "MT-07", Year(5), null, Qid);
        var shown = run.Shown;
        // The bike's total is this third party premium plus the roadside cover: 250 + 100 = 350.
        Assert.Contains("QAR 250.00", shown);                       // a bike's third party
        Assert.DoesNotContain("COMPREHENSIVE", shown);
        CheckAfter(run, "THIRD PARTY LIABILITY");
        CheckAfter(run, "THIRD PARTY LIABILITY", "Roadside Assistance");
        Steps2To4(run);
        Assert.Contains("Motorcycle", run.Shown);
        Assert.Contains("QAR 350.00", run.Shown);
        Assert.Equal("11", run.Server.QuotesOf(Qid).Single().LobCode);

        BackTo(run, "DashboardPage");                               // the dashboard's recent quote opens it
        run.Tap("VIEW");
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("QAR 350.00", run.Shown);
    }

    [Fact]
    public void Signed_in_lists_quotes_policies_and_renewals_and_renews_one()
    {
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        // IssuePolicy returns the policy number, which the renewals search is then checked
        // against.
        var polNo = run.Server.IssuePolicy(uid, DateTime.Today.AddYears(-1).AddDays(10));
        SignIn(run);
        run.Tap("Motor Insurance");
        run.Tap("MY QUOTES");
        Assert.DoesNotContain("View Details", run.Shown);              // the quote is a policy now
        // Screen.Back is called directly rather than through a run helper, so Settle is needed
        // before the next tap.
        run.Screen.Back();
        run.Platform.Settle();
        run.Tap("My Renewals");
        Assert.Contains(polNo, run.Shown);
        run.Type("Search", "nobody");
        Assert.DoesNotContain(polNo, run.Shown);
        run.Type("Search", "ahmed ali");                            // the holder's name in another case
        Assert.Contains(polNo, run.Shown);
        // The number is typed in lower case, so the search must ignore case for numbers as well as
        // for names.
        run.Type("Search", polNo.ToLowerInvariant());
        run.Tap("RENEW");
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("Renewal quote, unpaid", run.Shown);
        Assert.Contains("[ Proceed to Pay ]", run.Shown);
        // Renewing adds a new unpaid quote alongside the policy ("P"), so the store ends with one
        // of each.
        Assert.Equal(new[] { "Q", "P" }, run.Server.QuotesOf(Qid).Select(q => q.Status));
    }

    [Fact]
    public void Guest_finds_a_quote_by_qatar_id_and_opens_it_with_the_code_sent_by_sms()
    {
        using var run = new DrarovioRun();
        SavedMotorQuote(run);
        BackTo(run, "ProductsHome");
        run.Tap("Search Quote");
        run.Type("Qatar ID", Qid);
        run.Tap("Search");
        run.Tap("View Details");
        Assert.Equal("SearchQuoteVerificationPage", run.Screen.Page.GetType().Name);
        var sms = run.Server.Outbox.Sent.Last(m => m.Kind == "SMS");
        // The code goes to the mobile entered in Steps2To4 (55512345), not to the test user's
        // mobile (55501234).
        Assert.Equal("55512345", sms.To);
        // The wrong code always differs from the real one, for example a real 4821 gives "0000"
        // and a real 0000 gives "1111". The code is read as the SMS's last four characters.
        Otp(run, "0000" == sms.Text[^4..] ? "1111" : "0000");
        Assert.Contains("ALERT Error: OTP verification failed", run.Platform.Output);
        Otp(run, sms.Text[^4..]);
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("Ahmed Ali", run.Shown);
    }

    [Fact]
    public void Guest_renews_a_policy_found_by_its_number_with_the_code_sent_by_sms()
    {
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        var polNo = run.Server.IssuePolicy(uid, DateTime.Today.AddYears(-1).AddDays(10));
        BackTo(run, "ProductsHome");
        // Here RENEW is the products home's guest entry; the second RENEW is the found policy's
        // button.
        run.Tap("RENEW");
        run.Type("Policy Number", polNo);
        run.Tap("Search");
        run.Tap("RENEW");
        Otp(run, run.Server.Outbox.Sent.Last(m => m.Kind == "SMS").Text[^4..]);
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("Renewal quote, unpaid", run.Shown);
        Assert.DoesNotContain("Approval pending", run.Shown);                // the summary first asks for quote 0
        Assert.Equal(new[] { "Q", "P" }, run.Server.QuotesOf(Qid).Select(q => q.Status));
    }

    [Fact]
    public void Payment_page_answers_unpaid_and_the_app_returns_to_the_quote()
    {
        using var run = new DrarovioRun();
        SavedMotorQuote(run);
        // The first check box on the summary must be ticked before Proceed to Pay is tapped.
        run.Screen.Check(Line(run, "CheckBox"));
        run.Tap("Proceed to Pay");
        Assert.Equal("OtherWebViewPage", run.Screen.Page.GetType().Name);
        // Loading the web views makes the payment page answer, and that answer is unpaid.
        run.Screen.LoadWebViews();
        run.Platform.Settle();
        var stack = run.App.MainPage.Navigation.NavigationStack.Select(p => p.GetType().Name).TakeLast(3);
        // After the unpaid answer the app pushes a new summary instead of popping back, so the
        // last three pages are summary, web view, summary.
        Assert.Equal(new[] { "MotorSummaryPage", "OtherWebViewPage", "MotorSummaryPage" }, stack);
        Assert.Contains("[ Proceed to Pay ]", run.Shown);
        Assert.Equal("Q", run.Server.QuotesOf(Qid).Single().Status);
    }

    [Fact]
    public void Policy_summary_emails_a_link_to_the_documents_and_opens_the_benefits()
    {
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        var polNo = run.Server.IssuePolicy(uid);
        SignIn(run);
        run.Tap("Motor Insurance");
        run.Tap("My Policies");
        run.Tap("View Details");
        Assert.Equal("MotorPolicySummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains(polNo, run.Shown);
        run.Tap("Email Policy");
        // Single also checks that the run sent exactly one e-mail.
        var mail = run.Server.Outbox.Sent.Single(m => m.Kind == "EMAIL");
        Assert.Equal("test@mail.example", mail.To);                 // the signed-in user's address
        // The link runs from the first "http" to the end of the text.
        var link = mail.Text[mail.Text.IndexOf("http")..];
        using var http = new HttpClient();
        // The link points back at this run's server, and the test fetches the document over real
        // HTTP.
        var pdf = http.GetByteArrayAsync(link).GetAwaiter().GetResult();
        Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(pdf));
        // The policy number can be found as plain ASCII text in the PDF bytes.
        Assert.Contains(polNo, System.Text.Encoding.ASCII.GetString(pdf));
        run.Tap("View Benefits");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("OPEN ") && l.EndsWith("Motor_Insurance_Benefits.pdf"));
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void Renewing_from_the_policy_summary_opens_a_renewal_quote_that_can_be_paid()
    {
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        run.Server.IssuePolicy(uid, DateTime.Today.AddYears(-1).AddDays(10));
        SignIn(run);
        run.Tap("Motor Insurance");
        run.Tap("My Policies");
        run.Tap("View Details");
        run.Tap("Renew");
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("Renewal quote, unpaid", run.Shown);
        Assert.Contains("[ Proceed to Pay ]", run.Shown);
        Assert.DoesNotContain("Approval pending", run.Shown);
    }

    [Fact]
    public void Motor_quote_over_the_value_limit_is_referred_not_paid()
    {
        using var run = new DrarovioRun();
        Guest(run, "Motor Insurance");
        // A vehicle value of 600,000 goes over the value limit, while 150,000 in the other tests
        // does not. The summary then offers Submit for approval instead of payment.
        Step1(run, "Toyota", "Land Cruiser", Year(4), "600000", Qid);
        CheckAfter(run, "COMPREHENSIVE");
        Steps2To4(run);
        Assert.DoesNotContain("Proceed to Pay", run.Shown);
        run.Tap("Submit");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Success: Thank You.Approval Request"));
        Assert.Contains("Approval pending", run.Shown);
        // A referred quote keeps its own status and is not paid.
        Assert.Equal("Referred", run.Server.QuotesOf(Qid).Single().Status);
    }

    [Fact]
    public void Edit_brings_back_the_chosen_covers_and_the_server_prices_what_is_chosen_now()
    {
        using var run = new DrarovioRun();
        SavedMotorQuote(run);
        run.Tap("Edit");
        // Step 1 keeps its values, so Next goes straight to the covers.
        run.Tap("Next");
        Assert.Contains("NET PAYABLE", run.Shown);
        // The edit page shows the amount without the formatting the summary uses.
        Assert.Contains("QAR 5500", run.Shown);                     // both covers come back chosen
        // Untoggling the driver's accident cover (150) should bring the price down to 5,500 − 150
        // = 5,350.
        CheckAfter(run, "COMPREHENSIVE", "Personal Accident (Driver)");
        run.Tap("Buy Now");
        // The two Next taps pass the insured and vehicle steps, whose fields keep their earlier
        // values.
        run.Tap("Next");
        run.Tap("Next");
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        Assert.Contains("QAR 5,350.00", run.Shown);
        Assert.DoesNotContain("Personal Accident (Driver)", run.Shown);
        // Editing reprices the existing quote instead of adding a second one.
        Assert.Single(run.Server.QuotesOf(Qid));                    // the same quote, priced again
    }

    [Fact]
    public void A_known_qatar_id_starts_the_next_quote_with_the_insured_details_of_the_last_one()
    {
        using var run = new DrarovioRun();
        SavedMotorQuote(run);
        BackTo(run, "ProductsHome");
        // No value is given because only third party is chosen, and the same QID is used. The step
        // 2 details should therefore come from the quote saved before.
        Step1(run, "Nissan", "Sunny", Year(2), null, Qid);
        CheckAfter(run, "THIRD PARTY LIABILITY");
        run.Tap("Buy Now");
        var shown = run.Shown;
        foreach (var known in new[] { "Ahmed Ali", "55512345", "ahmed@mail.example", "Date: 04/03/1990", "Date: 01/06/2028", "Engineer" })
            Assert.Contains(known, shown);
    }

    [Fact]
    public void Bad_input_is_refused_by_the_app_and_by_the_server()
    {
        using var run = new DrarovioRun();
        Guest(run, "Motor Insurance");
        // A three-digit ID is refused by the app before anything reaches the server.
        Step1(run, "Toyota", "Corolla", Year(4), "50000", "123");
        Assert.Contains("ALERT Please enter a valid Qatar ID", run.Platform.Output);
        // With the page still open, Step1 changes only the QID and taps Next again.
        Step1(run, null, null, null, null, "28763499999");         // on the insurer's block list
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Error: Provided Qatar ID is blocked"));
        // The blocked ID keeps the app on step 1.
        Assert.Equal("MotorPage", run.Screen.Page.GetType().Name);
        Step1(run, null, null, null, null, Qid);
        run.Tap("Buy Now");
        Assert.Contains("ALERT Error: Please select one product", run.Platform.Output);
        // Buy Now with no product ticked stays on step 2.
        Assert.Equal("MotorStep2_NewPage", run.Screen.Page.GetType().Name);
    }

    [Fact]
    public void Lists_keep_bikes_apart_and_a_guest_search_needs_a_matching_number()
    {
        using var run = new DrarovioRun();
        var uid = SavedMotorQuote(run);
        BackTo(run, "ProductsHome");
        run.Tap("Search Quote");
        // This number matches no saved quote, so the search lists nothing.
        run.Type("Quote Number", "Q/10/2026/999999");
        run.Tap("Search");
        Assert.DoesNotContain("View Details", run.Shown);
        run.Screen.Back();
        run.Platform.Settle();
        // The Qatar ID field is cleared so the search depends on the quote number alone; the
        // number is typed in lower case.
        run.Type("Qatar ID", "");
        run.Type("Quote Number", run.Server.QuotesOf(Qid).Single().QuotNo.ToLowerInvariant());
        run.Tap("Search");
        Assert.Contains("View Details", run.Shown);
        run.Server.IssuePolicy(uid, DateTime.Today.AddYears(-1).AddDays(10));
        SignIn(run);
        run.Tap("Bike Insurance");
        // A car policy is counted on the motor home only, so both bike counters stay at zero.
        Assert.Equal(new[] { "0", "0" }, run.Screen.Lines().Where(l => l.Text is "0" or "1").Select(l => l.Text));   // a car's policy is no bike's
    }

    // ---- helpers ----

    /// Back to the login page, the test user logs in, then the dashboard's products "View All" opens the product list.
    static void SignIn(DrarovioRun run)
    {
        // The dashboard and lists are loaded at sign-in, after the caller's IssuePolicy.
        BackTo(run, "LoginPage");
        // The user must be added before LogIn, since the OTP is sent only to a known user.
        DrarovioRun.AddUser(run.Server);
        run.LogIn();
        run.Tap("View All");
        Assert.Equal("ProductListPage", run.Screen.Page.GetType().Name);
    }

    /// A guest's saved motor quote (comprehensive, roadside and driver's accident covers), left on its summary.
    static long SavedMotorQuote(DrarovioRun run)
    {
        // The quote is made as a guest; its insured is still Qid, so SignIn later sees it as the
        // test user's.
        Guest(run, "Motor Insurance");
        Step1(run, "Toyota", "Land Cruiser", Year(4), "150000", Qid);
        CheckAfter(run, "COMPREHENSIVE");
        CheckAfter(run, "COMPREHENSIVE", "Roadside Assistance");
        CheckAfter(run, "COMPREHENSIVE", "Personal Accident (Driver)");
        Steps2To4(run);
        Assert.Equal("MotorSummaryPage", run.Screen.Page.GetType().Name);
        // Single holds only while this is the run's first saved quote.
        return run.Server.QuotesOf(Qid).Single().PolUid;
    }

    /// Step 1 from the product home (or, with the page open, changing only what is given).
    static void Step1(DrarovioRun run, string make, string model, string year, string value, string qid)
    {
        // BUY INSURANCE is tapped only when step 1 is not already open, so calling Step1 again on
        // the open page just edits its fields.
        if (run.Screen.Page.GetType().Name != "MotorPage") run.Tap("BUY INSURANCE");
        // Tapping the make's entry line opens its list, and the item is then tapped by its text.
        if (make != null) { run.Tap(Line(run, "FlexEntry (Vehicle Make)")); run.Tap(make); }
        if (model != null) { run.Tap(Line(run, "FlexEntry (Vehicle Model)")); run.Tap(model); }
        // The picker is the first "Picker" line after the "Model Year" label.
        if (year != null) { run.Screen.Pick(Line(run, "Picker", Line(run, "Model Year")), year); run.Platform.Settle(); }
        if (value != null) run.Type("Vehicle Value", value);
        if (qid != null) run.Type("Your QID/CID", qid);
        run.Tap("Next");
    }

    /// Buy now, the insured's details with the ID photo, the chassis and plate with four photos, then the summary.
    static void Steps2To4(DrarovioRun run)
    {
        // Buy Now is used without checking that a product is ticked; the callers tick one first.
        run.Tap("Buy Now");
        run.Type("Your Full Name", "Ahmed Ali");
        run.Type("Your Mobile No", "55512345");
        run.Type("Your Email address", "ahmed@mail.example");
        Date(run, "Date of Birth", "04/03/1990");
        Date(run, "Qatar ID Expiry Date", "01/06/2028");
        run.Tap(Line(run, "FlexEntry (Profession)"));
        run.Tap("Engineer");
        // The media plugin hands back the file Photo() writes, so each photo tap below gets an
        // image without a camera.
        Plugin.Media.CrossMedia.PhotoPath = Photo();
        run.Tap("Qatar ID");
        run.Tap("Next");
        run.Type("Vehicle Chassis Number", "JTMHV05J604123456");
        run.Type("Vehicle Plate No", "123456");
        // Each side's tap takes one photo, giving the four the vehicle step expects.
        foreach (var side in new[] { "Vehicle Front", "Vehicle Back", "Vehicle Left", "Vehicle Right" }) run.Tap(side);
        run.Tap("Next");
    }

    static void Otp(DrarovioRun run, string code)
    {
        // The four OTP boxes are taken to be the four lines from the first FlexEntry on; code must
        // have at least four characters.
        var first = Line(run, "FlexEntry");
        for (var i = 0; i < 4; i++) run.Type((int.Parse(first) + i).ToString(), code[i].ToString());
        run.Tap("Continue");
    }

    /// The year of manufacture of a vehicle that many years old.
    static string Year(int age) => (DateTime.Today.Year - age).ToString();
}
