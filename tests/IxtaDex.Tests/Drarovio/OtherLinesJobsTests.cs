/*
 * Drives the Drarovio app's travel, home, pleasure boat, domestic worker and medical network flows
 * against the in-process server. Most tests start as a guest, fill each step through the helpers,
 * then read prices and details from the screen and the quote from the server's QuotesOf(Qid).
 * Payment always ends on the summary page with the quote still at status "Q". Home and list tests
 * first save quotes through PortalQuote, which posts to GetQuote and then SaveQuoteDetails, and
 * some of them issue policies, before the user logs in. The helpers find inputs by screen line
 * numbers from DrarovioRun.Line, which are 1-based strings.
 */
extern alias Drarovio;
using System.Net.Http.Json;
using System.Text.Json;
using Backend;
using Xunit;
using static DrarovioRun;
using PleasureBoatViewModel = Drarovio::IxtaDex.App.Drarovio.ViewModels.PleasureBoatViewModel;

/// 003's travel, home, pleasure boat, domestic workers and medical jobs and these lines' lists, from
/// the app's start through its own pages against the local server; then the rules they rest on.
public class OtherLinesJobsTests
{
    /// <summary>
    /// These constants hide DrarovioRun's own under using static. Qid is the same value, but Mobile
    /// is another number, used only for the insured and portal quotes, so the logged-in user keeps
    /// DrarovioRun.Mobile.
    /// </summary>
    const string Qid = "28763412345";
    const string Mobile = "55598765";

    // ---- one per job ----

    [Fact]
    public void Travel_quote_for_two_travellers_is_saved_with_both_summarised_and_left_unpaid_by_the_gateway()
    {
        using var run = new DrarovioRun();
        Guest(run, "Travel Insurance");
        TravelStep1(run, "Europe (Schengen)", "France", "10 days", "2", sports: true);
        Assert.Contains("QAR 384.00", run.Shown);                  // premium plan: 1.6 x 12 a day x 10 days x 2 travellers
        CheckAfter(run, "PREMIUM");
        // The second call finds the "Trip Cancellation" line after the PREMIUM plan's line, then
        // toggles the first check box after it, so the cover picked is the one under that plan.
        CheckAfter(run, "PREMIUM", "Trip Cancellation");
        run.Tap("Buy Now");
        TravelStep3(run);
        Assert.Equal("TravelStep4Page", Page(run));
        Assert.Contains("Traveller :2", run.Shown);
        run.Screen.Back();                                          // back to step 3 and on again: still one card
        run.Platform.Settle();
        run.Tap("Next");
        // Assert.Single shows that coming back to step 4 did not add a second card for the same
        // traveller.
        Assert.Single(run.Screen.Lines(), l => l.Text.Contains("Traveller :2"));
        Traveller(run, "Fatima Ali", "28863412346", "Spouse", "P7654321");
        var born = new DateTime(1992, 5, 10);                      // the card's age follows its date of birth
        // One is subtracted when this year's birthday is still ahead. For example, a birth year 30
        // years back with the birthday next month gives an age of 29.
        var age = DateTime.Today.Year - born.Year - (born.AddYears(DateTime.Today.Year - born.Year) > DateTime.Today ? 1 : 0);
        Assert.Equal(age.ToString(), After(run, "Age"));
        run.Tap("Save");
        // The line is tapped by its number, found by its "[ Next ]" text.
        run.Tap(Line(run, "[ Next ]"));
        Assert.Equal("TravelSummaryPage", Page(run));
        var shown = run.Shown;
        Assert.Contains("QAR 656.00", shown);                       // 384 + sports 192 + cancellation 2 x 40
        Assert.Contains("Fatima Ali", shown);
        Assert.Contains("France", shown);
        // Single shows the quote was saved once, under the insured's QID, with the travel line
        // code.
        var quote = run.Server.QuotesOf(Qid).Single();
        Assert.Equal(("Q", "40"), (quote.Status, quote.LobCode));

        // The terms check box must be ticked before Proceed to Pay.
        run.Screen.Check(Line(run, "CheckBox"));
        run.Tap("Proceed to Pay");
        Assert.Equal("OtherWebViewPage", Page(run));
        // Loading the payment web view returns to a new summary page, so the last three pages are
        // summary, web view and summary, and the status stays "Q".
        run.Screen.LoadWebViews();
        run.Platform.Settle();
        Assert.Equal(new[] { "TravelSummaryPage", "OtherWebViewPage", "TravelSummaryPage" }, Stack(run).TakeLast(3));
        Assert.Equal("Q", run.Server.QuotesOf(Qid).Single().Status);
    }

    [Fact]
    public void Home_entry_points_say_coming_soon_and_a_home_quote_on_the_dashboard_is_edited_through_steps_1_to_4()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        PortalQuote(run, "30", new() { ["PolInsuredValue"] = 1000000, ["PolContentsValue"] = 100000, ["PolMaterialsContents"] = "FUR", ["PolJewlerryCoverYn"] = "N",
            ["PolBuilddingType"] = "VIL", ["PolZone"] = "38", ["PollLocation"] = "DOH", ["PolStreetNo"] = "12", ["PolBuildingNo"] = "7" }, "30001", "LIA");
        run.LogIn();
        run.Tap("Product_Home.png");
        Assert.Contains(run.Platform.Output, l => l.StartsWith("ALERT Information: We want you to have the best digital experience"));
        Assert.Equal("DashboardPage", Page(run));

        run.Tap("VIEW");
        Assert.Equal("HomeSummaryPage", Page(run));
        Assert.Contains("QAR 1,400.00", run.Shown);                 // building 1,000 + contents 250 + liability 150
        run.Tap("Edit");
        Assert.Equal("HomePage", Page(run));
        // A value of 0 must be refused by the page before Next moves on.
        run.Type("Insured Value of home ( QAR)", "0");
        run.Tap("Next");
        Assert.Contains("ALERT Please enter the insured value of the home", run.Platform.Output);
        run.Type("Insured Value of home ( QAR)", "1200000");
        run.Tap("Next");
        Assert.Contains("QAR 1,200.00", run.Shown);                 // 0.10% of the building's value
        run.Tap("Buy Now");
        run.Tap("Next");
        Assert.Equal("HomeStep4Page", Page(run));
        run.Tap("Next");
        Assert.Equal("HomeSummaryPage", Page(run));
        // 1,200 for the building plus the same contents 250 and liability 150 gives 1,600.
        Assert.Contains("QAR 1,600.00", run.Shown);
        Assert.Contains("QAR 1,200,000.00", run.Shown);
        // Single shows the edit priced and saved the same quote again instead of adding one.
        Assert.Equal("Q", run.Server.QuotesOf(Qid).Single().Status);   // the same quote, priced again
    }

    [Fact]
    public void Boat_quote_with_hull_cover_is_saved_with_the_vessel_summarised_and_left_unpaid()
    {
        using var run = new DrarovioRun();
        Guest(run, "Pleasure Boat Insurance");
        // The model year is counted back from today, so the vessel is always six years old.
        BoatStep1(run, "Private pleasure", "Yacht", "200000", (DateTime.Today.Year - 6).ToString());
        Assert.Contains("QAR 3,000.00", run.Shown);                 // hull: 1.5% of 200,000
        CheckAfter(run, "HULL AND LIABILITY");
        CheckAfter(run, "HULL AND LIABILITY", "Personal Effects");
        run.Tap("Buy Now");
        Insured(run, "Your Full Name", "Your Mobile No", "Your Email address");
        run.Type("Your P.O Box", "12345");
        // This tap uploads the photo whose path Insured set.
        run.Tap("Qatar ID");
        run.Tap("Next");
        Assert.Equal("PleasureBoatStep4Page", Page(run));
        run.Type("Enter Vessel Name", "Sea Breeze");
        run.Type("Enter Registration Number", "QA-1234");
        run.Type("Enter Passenger Capacity", "8");
        run.Type("Enter Material of Hull", "Fibreglass");
        run.Type("Enter Vessel Length", "12");
        run.Type("Enter Vessel Breadth(In Meters)", "4");
        // The picker is found as the first one after its label's line.
        run.Screen.Pick(Line(run, "Picker", Line(run, "Engine Type")), "Inboard");
        run.Screen.Pick(Line(run, "Picker", Line(run, "Horsepower")), "101 - 250 HP");
        run.Tap("Registration Card Front");
        // The registration card image in the view model must be the Base64 of the same photo file.
        Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(Photo())), ((PleasureBoatViewModel)run.Screen.Page.BindingContext).VehImg1);
        run.Tap("Next");
        Assert.Equal("PleasureBoatSummaryPage", Page(run));
        var shown = run.Shown;
        Assert.Contains("QAR 3,800.00", shown);                     // hull 3,000 + liability 600 + effects 200
        Assert.Contains("Sea Breeze", shown);
        Assert.Contains("101 - 250 HP", shown);

        run.Screen.Check(Line(run, "CheckBox"));
        run.Tap("Proceed to Pay");
        run.Screen.LoadWebViews();
        run.Platform.Settle();
        Assert.Equal(new[] { "PleasureBoatSummaryPage", "OtherWebViewPage", "PleasureBoatSummaryPage" }, Stack(run).TakeLast(3));
        Assert.Equal(("Q", "20"), (run.Server.QuotesOf(Qid).Single().Status, run.Server.QuotesOf(Qid).Single().LobCode));
    }

    [Fact]
    public void Domestic_worker_quote_is_priced_by_worker_type_saved_with_the_worker_and_left_unpaid()
    {
        using var run = new DrarovioRun();
        Guest(run, "Domestic Worker Insurance");
        DomesticStep1(run, "Driver", "6 months");
        Assert.Contains("QAR 225.00", run.Shown);                   // a driver's 450 a year for 6 months
        CheckAfter(run, "DOMESTIC WORKER COVER");
        run.Tap("Buy Now");
        Insured(run, "Enter Sponsor Name", "Mobile", "Email");
        run.Type("Address", "Doha, Al Sadd");
        run.Tap("Qatar ID");
        run.Tap("Next");
        Assert.Equal("DomesticWorkersStep4Page", Page(run));
        run.Type("Worker Name", "Ravi Kumar");
        Date(run, "Worker Date of Birth", "01/01/1985");
        // Tapping the nationality entry opens a list of choices.
        run.Tap(Line(run, "FlexEntry (Nationality)"));
        run.Tap("Indian");
        run.Screen.Back();                                          // the sponsor keeps the sponsor's nationality
        run.Platform.Settle();
        Assert.Contains("FlexEntry (Nationality): Qatari", run.Shown);
        run.Tap("Next");
        run.Type("Enter Passport Number", "K1234567");
        // Worker ID is another 11-digit Qatar ID.
        run.Type("Worker ID", "29935612345");
        run.Type("Work Visa No", "V998877");
        run.Type("Worker's Mobile No", "33445566");
        run.Tap("Qatar ID Copy");
        run.Tap("Next");
        Assert.Equal("DomesticWorkersSummaryPage", Page(run));
        var shown = run.Shown;
        Assert.Contains("QAR 225.00", shown);
        Assert.Contains("Ravi Kumar", shown);
        Assert.Contains("Driver", shown);

        run.Screen.Check(Line(run, "CheckBox"));
        run.Tap("Proceed to Pay");
        run.Screen.LoadWebViews();
        run.Platform.Settle();
        Assert.Equal(new[] { "DomesticWorkersSummaryPage", "OtherWebViewPage", "DomesticWorkersSummaryPage" }, Stack(run).TakeLast(3));
        Assert.Equal(("Q", "50"), (run.Server.QuotesOf(Qid).Single().Status, run.Server.QuotesOf(Qid).Single().LobCode));
    }

    [Fact]
    public void Medical_network_search_shows_the_places_of_the_chosen_region_type_area_and_network()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        run.LogIn();
        run.Tap("Medical Network");
        Assert.Equal("MedicalNetworkPage", Page(run));
        // City and Type narrow the search, and the two asserts below exclude one place from
        // another region and one of another type.
        Pick(run, "City", "Doha");
        Pick(run, "Type", "Hospital");
        run.Tap("Search");
        Assert.Equal("MedicalNetworkResultPage", Page(run));
        var shown = run.Shown;
        Assert.Contains("Al Sadd General Hospital", shown);
        Assert.Contains("Corniche Specialty Hospital", shown);
        Assert.DoesNotContain("Rayyan Community Hospital", shown);  // another region
        Assert.DoesNotContain("Msheireb Family Clinic", shown);     // another type
        run.Screen.Back();
        run.Platform.Settle();
        Pick(run, "Area", "West Bay");
        Pick(run, "Network", "General network");
        run.Tap("Search");
        // With no match the page stays on the search instead of opening the results.
        Assert.Equal("MedicalNetworkPage", Page(run));              // the one West Bay hospital is not in the general network
        Pick(run, "Network", "VIP network");
        run.Tap("Search");
        // Result lines start with "- ", which [2..] strips, leaving only the place names.
        Assert.Equal(new[] { "Corniche Specialty Hospital" }, run.Screen.Lines().Where(l => l.Text.StartsWith("- ")).Select(l => l.Text[2..]));
    }

    [Fact]
    public void Travel_boat_and_domestic_lists_search_and_open_quotes_and_policies_and_renew_a_due_policy()
    {
        using var run = new DrarovioRun(server => AddUser(server));
        // This quote stays unissued, while the next one, to France for 10 days, is issued below.
        // So My Policies must list only the second.
        var travel = PortalQuote(run, "40", TravelInputs("Z1", "OMN", 7, 2), "40001");
        var travelUid = PortalQuote(run, "40", TravelInputs("Z3", "FRA", 10, 1), "40001");
        var travelPolicy = run.Server.IssuePolicy(travelUid);
        // The boat quote carries its vessel in the shipment part.
        var boat = PortalQuote(run, "20", new() { ["PolLcSi1"] = 100000 }, "20002", shipment: Vessel("1001", "2015"));
        var domestic = PortalQuote(run, "50", new() { ["PolWorkerType"] = "HM", ["PolPeriod"] = "12" }, "50001");
        // The boat and domestic policies get a date one year minus ten days before today, and the
        // Renew taps below rely on both being due.
        var boatPolicy = run.Server.IssuePolicy(boat, DateTime.Today.AddYears(-1).AddDays(10));
        var domesticPolicy = run.Server.IssuePolicy(domestic, DateTime.Today.AddYears(-1).AddDays(10));
        run.LogIn();

        run.Tap("Product_Travel.png");
        run.Tap("MY QUOTES");
        Assert.Equal("TravelListPage", Page(run));
        var quotNo = QuotNo(run, travel);
        Assert.Contains(quotNo, run.Shown);
        // The search hides the quote for "nobody", then finds it by its lower-case number, so the
        // match ignores case.
        run.Type("Search", "nobody");
        Assert.DoesNotContain(quotNo, run.Shown);
        run.Type("Search", quotNo.ToLowerInvariant());
        run.Tap("View Details");
        Assert.Equal("TravelSummaryPage", Page(run));
        Assert.Contains("QAR 70.00", run.Shown);                    // 5 a day x 7 days x 2 travellers
        BackTo(run, "ProductsHome");
        run.Tap("My Policies");
        Assert.DoesNotContain(quotNo, run.Shown);
        run.Tap("View Details");
        Assert.Equal("TravelPolicySummaryPage", Page(run));
        Assert.Contains(travelPolicy, run.Shown);
        Assert.Contains("France", run.Shown);
        // The policy summary shows the issued quote's number on the line after "Policy No".
        Assert.Equal(QuotNo(run, travelUid), After(run, "Policy No"));
        run.Tap("Print Certificate");                                 // the issued policy's document
        // The certificate address is the server's file route for the issued quote's uid.
        Assert.Contains($"OPEN {run.Server.BaseUrl}/files/{travelUid}.pdf", run.Platform.Output);
        BackTo(run, "DashboardPage");

        run.Tap("Product_PleasureBoat.png");
        run.Tap("My Policies");
        Assert.Equal("PleasureBoatListPage", Page(run));
        Assert.Contains(boatPolicy, run.Shown);
        run.Tap("View Details");
        Assert.Equal("PleasureBoatPolicySummaryPage", Page(run));
        run.Tap("Renew");
        Assert.Equal("PleasureBoatSummaryPage", Page(run));
        Assert.Contains("Renewal quote, unpaid", run.Shown);
        BackTo(run, "DashboardPage");

        run.Tap("Product_DomesticWorker.png");
        run.Tap("My Policies");
        Assert.Contains(domesticPolicy, run.Shown);
        run.Tap("View Details");
        Assert.Equal("DomesticWorkersPolicySummaryPage", Page(run));
        Assert.Equal(QuotNo(run, domestic), After(run, "Policy No"));
        run.Tap("Renew");
        Assert.Equal("DomesticWorkersSummaryPage", Page(run));
        Assert.Contains("Renewal quote, unpaid", run.Shown);
        // the renewals take their line from the policy renewed, whatever line the app names
        Assert.Equal(new[] { "20", "50" }, run.Server.QuotesOf(Qid).Where(q => q.Status == "Q" && q.PolUid > domestic).Select(q => q.LobCode).OrderBy(l => l));
    }

    // ---- the rules the jobs rest on ----

    [Fact]
    public void One_traveller_skips_the_traveller_step_to_the_summary()
    {
        using var run = new DrarovioRun();
        Guest(run, "Travel Insurance");
        // With one traveller only the insured is covered, and the next assert shows the quote is
        // saved with status "Q".
        TravelStep1(run, "GCC countries", "Oman", "7 days", "1");
        CheckAfter(run, "STANDARD");
        run.Tap("Buy Now");
        TravelStep3(run);
        Assert.Equal("TravelSummaryPage", Page(run));               // no traveller cards for the insured alone
        Assert.Equal("Q", run.Server.QuotesOf(Qid).Single().Status);
    }

    [Fact]
    public void A_traveller_card_is_checked_before_the_next_and_an_incomplete_one_stops_the_save()
    {
        using var run = new DrarovioRun();
        Guest(run, "Travel Insurance");
        TravelStep1(run, "Asia", "India", "7 days", "2");
        CheckAfter(run, "STANDARD");
        run.Tap("Buy Now");
        TravelStep3(run);
        // Next with an empty card must be refused before anything is saved.
        run.Tap(Line(run, "[ Next ]"));
        Assert.Contains("ALERT Please enter the passenger information", run.Platform.Output);
        Assert.Equal("TravelStep4Page", Page(run));
        Assert.Empty(run.Server.QuotesOf(Qid));                     // priced, never saved
        run.Tap("Save");
        // All three missing fields are reported in one alert.
        Assert.Contains("ALERT Passenger Name Required,QID Required,Passportno Required", run.Platform.Output);
        // The passport number has a hyphen and no copy is uploaded, to test the two checks one at
        // a time.
        Traveller(run, "Fatima Ali", "28863412346", "Spouse", "P-765", photo: false);
        run.Tap("Save");
        // The copy is checked first, and only then the passport's format, which refuses "P-765"
        // and accepts "P765".
        Assert.Contains("ALERT Error: Please upload the passport copy", run.Platform.Output);
        run.Tap("Upload Qatar ID");
        run.Tap("Save");
        Assert.Contains("ALERT Error: Please enter a valid passport number", run.Platform.Output);
        run.Type("Passport No", "P765");
        run.Tap("Save");
        run.Tap(Line(run, "[ Next ]"));
        Assert.Equal("TravelSummaryPage", Page(run));
        Assert.Contains("Fatima Ali", run.Shown);
    }

    [Fact]
    public void Editing_a_travel_quote_brings_back_its_plan_and_travellers_as_saved()
    {
        using var run = new DrarovioRun();
        Guest(run, "Travel Insurance");
        TravelStep1(run, "Asia", "India", "7 days", "2");
        CheckAfter(run, "PREMIUM");
        run.Tap("Buy Now");
        TravelStep3(run);
        Traveller(run, "Fatima Ali", "28863412346", "Spouse", "P7654321");
        run.Tap("Save");
        run.Tap(Line(run, "[ Next ]"));
        run.Tap("Edit");
        Assert.Equal("TravelPage", Page(run));
        Assert.Contains("Picker (): Asia", run.Shown);
        run.Tap("Next");
        // Line returns a 1-based number, so one is subtracted to index Lines(). The check box
        // after PREMIUM must come back ticked.
        Assert.Equal("CheckBox [x]", run.Screen.Lines()[int.Parse(Line(run, "CheckBox", Line(run, "PREMIUM"))) - 1].Text);
        run.Tap("Buy Now");
        run.Tap("Next");
        var card = run.Shown;
        // Every field typed on the card must come back on the edited card.
        foreach (var saved in new[] { "Fatima Ali", "28863412346", "Date: 10/05/1992", "Spouse", "P7654321" }) Assert.Contains(saved, card);
        run.Tap(Line(run, "[ Next ]"));
        Assert.Equal("TravelSummaryPage", Page(run));
        // Editing updates the saved quote, so there is still only one.
        Assert.Single(run.Server.QuotesOf(Qid));
    }

    [Fact]
    public void Each_line_stops_a_harmless_mistake_itself_and_asks_the_server_nothing()
    {
        using var run = new DrarovioRun();
        Guest(run, "Travel Insurance");
        // Next with nothing picked must be stopped by the page itself.
        run.Tap("BUY INSURANCE");
        run.Tap("Next");
        Assert.Contains("ALERT Please select the travel zone", run.Platform.Output);
        TravelStep1(run, "GCC countries", "Oman", "7 days", "1");
        run.Tap("Buy Now");
        Assert.Contains("ALERT Error: Please select one product", run.Platform.Output);
        Assert.Equal("TravelStep2Page", Page(run));
        BackTo(run, "ProductListPage");

        run.Tap("Pleasure Boat Insurance");
        run.Tap("BUY INSURANCE");
        run.Tap("Next");
        Assert.Contains("ALERT Please select the vessel type", run.Platform.Output);
        BackTo(run, "ProductListPage");

        run.Tap("Domestic Worker Insurance");
        run.Tap("BUY INSURANCE");
        run.Tap("Next");
        Assert.Contains("ALERT Worker type is mandatory", run.Platform.Output);
        Assert.Equal("DomesticWorkers", Page(run));
        // No quote was saved by any of the three lines.
        Assert.Empty(run.Server.QuotesOf(Qid));
    }

    // ---- helpers ----

    /// Travel step 1 from the product home (or, with the page open, changing only what is given), then Next.
    static void TravelStep1(DrarovioRun run, string zone, string destination, string days, string travellers, bool sports = false)
    {
        // The page is opened only when it is not already open, and a null argument leaves that
        // field as it is.
        if (Page(run) != "TravelPage") run.Tap("BUY INSURANCE");
        if (zone != null) Pick(run, "Travel Zone", zone);
        if (destination != null) { run.Tap(Line(run, "FlexEntry (Destinations)")); run.Tap(destination); }
        if (days != null) Pick(run, "Policy Period", days);
        if (travellers != null) run.Type("Passenger Count", travellers);
        if (sports) run.Screen.Check(Line(run, "Switch"));
        // The Qatar ID is typed only when its entry is on screen and empty, so a guest's quote is
        // saved under Qid.
        if (run.Screen.Lines().Any(l => l.Text == "FlexEntry (Qatar ID): ")) run.Type("Qatar ID", Qid);
        run.Tap("Next");
    }

    /// Travel step 3: the insured's details with the passport copy, then Next.
    static void TravelStep3(DrarovioRun run)
    {
        Assert.Equal("TravelStep3Page", Page(run));
        Insured(run, "Insured Name", "Mobile", "Email");
        run.Type("Passport No", "P1234567");
        run.Tap("Upload Passport Copy");
        run.Type("Address", "Doha, Al Sadd");
        run.Tap("Next");
    }

    /// The traveller card on screen (with the copy of the Qatar ID unless photo is false).
    static void Traveller(DrarovioRun run, string name, string qid, string relation, string passport, bool photo = true)
    {
        run.Type("Passenger Name", name);
        // The entry is found by its line because "Qatar ID" also matches the "Upload Qatar ID"
        // button.
        run.Type(Line(run, "FlexEntry (Qatar ID)"), qid);
        Date(run, "Date of Birth", "10/05/1992");
        // The relationship and nationality pickers are each found as the first picker after their
        // label.
        run.Screen.Pick(Line(run, "Picker", Line(run, "Relationship")), relation);
        run.Screen.Pick(Line(run, "Picker", Line(run, "Nationality")), "Qatari");
        run.Type("Passport No", passport);
        if (photo) run.Tap("Upload Qatar ID");
        run.Platform.Settle();
    }

    /// The insured's name, mobile, e-mail, dates, profession and (for the next upload) the photo.
    static void Insured(DrarovioRun run, string name, string mobile, string email)
    {
        run.Type(name, "Sara Nasser");
        run.Type(mobile, Mobile);
        run.Type(email, "sara@mail.example");
        Date(run, "Date of Birth", "04/03/1990");
        Date(run, "Qatar ID Expiry Date", "01/06/2028");
        run.Tap(Line(run, "FlexEntry (Profession)"));
        run.Tap("Engineer");
        // The path is used by the next upload tap on the page.
        Plugin.Media.CrossMedia.PhotoPath = Photo();
    }

    static void BoatStep1(DrarovioRun run, string usage, string type, string value, string year)
    {
        if (Page(run) != "PleasureBoat") run.Tap("BUY INSURANCE");
        if (usage != null) Pick(run, "Vessel Usage", usage);
        if (type != null) Pick(run, "Vessel Type", type);
        if (value != null) run.Type("Insured value of Vessel(QAR)", value);
        if (year != null) Pick(run, "Model Year", year);
        // The boat and domestic pages label their ID entry "Your QID/CID" instead of "Qatar ID".
        if (run.Screen.Lines().Any(l => l.Text == "FlexEntry (Your QID/CID): ")) run.Type("Your QID/CID", Qid);
        run.Tap("Next");
    }

    static void DomesticStep1(DrarovioRun run, string worker, string months)
    {
        if (Page(run) != "DomesticWorkers") run.Tap("BUY INSURANCE");
        Pick(run, "Worker Type", worker);
        Pick(run, "Policy Period", months);
        if (run.Screen.Lines().Any(l => l.Text == "FlexEntry (Your QID/CID): ")) run.Type("Your QID/CID", Qid);
        run.Tap("Next");
    }

    /// A quote saved for the user through the server's own routes, as the insurer's other channels save one (the
    /// app offers no new home quote); the product and optional covers named are chosen. Returns its uid.
    static long PortalQuote(DrarovioRun run, string lob, Dictionary<string, object> inputs, string product, string cover = null, Dictionary<string, object> shipment = null)
    {
        // Calls the server's routes directly, without the app.
        using var http = new HttpClient { BaseAddress = new Uri(run.Server.BaseUrl) };
        var policy = new Dictionary<string, object>
        {
            ["PolUid"] = 0, ["PolLobCode"] = lob, ["PolAssrCivilId"] = Qid, ["PolAssrName"] = "Sara Nasser", ["PolAssrMobile"] = Mobile,
            ["PolAssrEmail"] = "sara@mail.example", ["PolAssrDob"] = "1990-03-04T00:00:00", ["PolAssrQidExpdt"] = "2028-06-01T00:00:00",
            ["PolAssrNation"] = "634", ["PolAssrProffesion"] = "ENG", ["polAssrAddr1"] = "Doha",
            ["PolFmDt"] = DateTime.Today.ToString("s"), ["PolToDt"] = DateTime.Today.AddYears(1).AddDays(-1).ToString("s"),
        };
        // Inputs overwrite or add to the insured's fields above.
        foreach (var (k, v) in inputs) policy[k] = v;
        // GetQuote prices the policy and returns its new uid in Data.Poluid, and .Result blocks
        // until the reply is read.
        var quote = http.PostAsJsonAsync("/Api/Policy/GetQuote", new { PropMobtPolicy = policy, PropMobtShipment = shipment }).Result
            .Content.ReadFromJsonAsync<JsonElement>().Result;
        Assert.Equal(1, quote.GetProperty("Status").GetInt32());
        // The uid is stored as a long, which the unboxing cast at the end relies on, since the
        // starting 0 was an int.
        policy["PolUid"] = quote.GetProperty("Data").GetProperty("Poluid").GetInt64();
        policy["PolProdCode"] = product;
        // An empty cover array is sent when no cover is named, otherwise one selected cover of the
        // given product.
        var saved = http.PostAsJsonAsync("/Api/Policy/SaveQuoteDetails", new
        {
            PropMobtPolicy = policy, PropMobtShipment = shipment,
            CoverDetails = cover == null ? Array.Empty<object>() : new object[] { new { CvrProdCode = product, CvrCode = cover, SelectedYn = true } },
        }).Result.Content.ReadFromJsonAsync<JsonElement>().Result;
        Assert.Equal(1, saved.GetProperty("Status").GetInt32());
        return (long)policy["PolUid"];
    }

    static Dictionary<string, object> TravelInputs(string zone, string destination, int days, int travellers) => new()
    {
        ["PolTravelZone"] = zone, ["PolDestinations"] = destination, ["PolicyPeriodTrvl"] = days.ToString(), ["PolNoTravellers"] = travellers,
        ["PolTrvSportsActivityYn"] = "N",
    };

    static Dictionary<string, object> Vessel(string usage, string built) => new()
    {
        ["ShipVesType"] = "2", ["ShipVesUsage"] = usage, ["ShipVesYearBuilt"] = built, ["ShipVesName"] = "Sea Breeze",
    };

    static string Page(DrarovioRun run) => run.Screen.Page.GetType().Name;

    /// The text of the line after the label.
    static string After(DrarovioRun run, string label) => run.Screen.Lines()[int.Parse(Line(run, label))].Text;

    /// <summary>
    /// Single fails if the user has no quote, or more than one, with this uid.
    /// </summary>
    static string QuotNo(DrarovioRun run, long uid) => run.Server.QuotesOf(Qid).Single(q => q.PolUid == uid).QuotNo;

    /// <summary>
    /// Lists the page type names of the navigation stack, bottom first.
    /// </summary>
    static IEnumerable<string> Stack(DrarovioRun run) => run.App.MainPage.Navigation.NavigationStack.Select(p => p.GetType().Name);

    /// Picks the item in the picker after the label `label`.
    static void Pick(DrarovioRun run, string label, string item)
    {
        // FindIndex needs an exact line match and returns a 0-based index. For example, a label at
        // index 3 makes Line search from index 4, and a picker at index 5 gives "6". A missing
        // label gives -1, so the search starts from the top.
        var at = run.Screen.Lines().FindIndex(l => l.Text == label);
        run.Screen.Pick(Line(run, "Picker", (at + 1).ToString()), item);
        run.Platform.Settle();
    }
}
