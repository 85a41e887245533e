/*
 * Backs the dashboard screen. The constructor fills fixed ad image links, the product tiles and a
 * command that flips the session language and rebuilds the root page. DashLoadAsync fetches the
 * user's recent quotes into LstDashActions. FetchPolicyDetails finds one of those entries by id
 * and opens the matching summary page, so DashLoadAsync must have run first. FnGetActivePolicies
 * asks the policy list endpoint which product lines the user holds and sets one flag per line, and
 * each call reads the user id and language from Session.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using IxtaDex.Shared.AppEntities;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Windows.Input;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Image addresses for the ad carousel, set once in the constructor.
        /// </summary>
        public List<string> LstAds { get; set; }

        /// <summary>
        /// Recent quotes and proposals loaded by DashLoadAsync; it stays empty until that call
        /// finishes, and FetchPolicyDetails searches it by policy id.
        /// </summary>
        public List<DashActions> LstDashActions { get; set; }

        /// <summary>
        /// Product tiles, one per line-of-business code; DpLobCode uses the same codes that
        /// FetchPolicyDetails and FnGetActivePolicies switch on.
        /// </summary>
        public List<DashProducts> LstDashProducts { get; set; }
        public int pCountPolicies { get; set; }

        public int QuotesCount { get; set; }

        /// <summary>
        /// Derived from QuotesCount, e.g. 3 recent quotes gives true and none gives false.
        /// </summary>
        public bool QuickActionIsVisible => QuotesCount > 0;

        /// <summary>
        /// The six is*Policy flags are reset to false and then set by FnGetActivePolicies; each is
        /// true when at least one listed policy has that product code.
        /// </summary>
        public bool isMotorPolicy { get; set; }

        public bool isBikePolicy { get; set; }

        public bool isHomePolicy { get; set; }

        public bool isTravelPolicy { get; set; }

        public bool isPleasureBoatPolicy { get; set; }

        public bool isDomesticPolicy { get; set; }

        /// <summary>
        /// Toggles the session language and rebuilds the root page so the new culture takes effect.
        /// </summary>
        public ICommand CmdLangChange { get; protected set; }

        public DashboardViewModel()
        {
            LstAds = new List<string>();
            LstAds.Add("https://assets.example:91/PAYMENT/Images/sample_landing1.png");
            LstAds.Add("https://assets.example:91/PAYMENT/Images/sample_landing2.png");
            LstAds.Add("https://assets.example:91/PAYMENT/Images/sample_landing3.png");

            LstDashActions = new List<DashActions>();

            // Titles are read once, in the culture active when the view model is built.
            string MotorProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitleMot");
            string HomeProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitleHome");
            string TravelProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitleTrvl");
            string BoatProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitlePleasureBoat");
            string DomesticProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitleDomesticWorker");
            string BikeProdTitle = Localizer.GetLabel("ResDashboard", "ConstProdTitleBike");

            LstDashProducts = new List<DashProducts>();
            // List order is 10, 40, 50, 20, 30, 11, not sorted by code.
            LstDashProducts.Add(new DashProducts { DpLobCode = "10", DpProdName = MotorProdTitle, DpProdIcon = "Product_Motor.png" });
            LstDashProducts.Add(new DashProducts { DpLobCode = "40", DpProdName = TravelProdTitle, DpProdIcon = "Product_Travel.png" });
            LstDashProducts.Add(new DashProducts { DpLobCode = "50", DpProdName = DomesticProdTitle, DpProdIcon = "Product_DomesticWorker.png" });
            LstDashProducts.Add(new DashProducts { DpLobCode = "20", DpProdName = BoatProdTitle, DpProdIcon = "Product_PleasureBoat.png" });
            LstDashProducts.Add(new DashProducts { DpLobCode = "30", DpProdName = HomeProdTitle, DpProdIcon = "Product_Home.png" });
            LstDashProducts.Add(new DashProducts { DpLobCode = "11", DpProdName = BikeProdTitle, DpProdIcon = "Product_Byke.png" });

            CmdLangChange = new Command((object parameter) =>
            {
                // Only "ENG" switches to "BL"; any other value, null included, switches to "ENG".
                Session.Language = Session.Language == "ENG" ? "BL" : "ENG";
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA");

                // The resource manager culture follows the new Session.Language: en-US for "ENG",
                // ar-QA otherwise.
                if (Session.Language == "ENG")
                {
                    LocalizationResourceManager.Instance.SetCulture(CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
                }
                else
                {
                    LocalizationResourceManager.Instance.SetCulture(CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA"));
                }

                // A new NavigationPage replaces the whole stack so pages are built again under the
                // new culture; without a user id the app goes to login instead of the logged-in
                // master.
                if (string.IsNullOrEmpty(Session.UserId))
                {
                    Application.Current.MainPage = new NavigationPage(new Views.Account.LoginPage());
                    return;
                }

                Application.Current.MainPage = new NavigationPage(new LoggedinMaster());
            });
        }

        public async Task DashLoadAsync()
        {
            // The loading mask closes when the using block ends, also when the request or parsing
            // throws.
            using (UserDialogs.Instance.Loading(Localizer.GetLabel("AppResources", "lblLoading"), null, null, true, MaskType.Black))
            {
                // The quote list is per user and per language, both taken from Session at call
                // time.
                var response = await _httpClient.GetAsync($"/Api/User/FetchRecentQuotes/{Session.UserId}/{Session.Language}");
                // The parse task is not awaited here; reading Result on the next line blocks until
                // parsing ends, and a failed parse surfaces there as an AggregateException.
                var resultDto = JsonHelper.ConvertToObjectAsync<List<DashActions>>(response);
                LstDashActions = resultDto.Result;
                QuotesCount = LstDashActions.Count;
                // Notifications are raised by hand because these are plain auto-properties with no
                // notifying setters.
                OnPropertyChanged(nameof(LstDashActions));
                OnPropertyChanged(nameof(QuotesCount));
            }
        }

        /// <summary>
        /// Finds the dashboard entry whose DaPoluid equals the id as text, then, by its DaLobCode,
        /// builds that product's summary view model, loads it and pushes its summary page. The task
        /// always completes with null. Any exception, including the null entry when no id matches,
        /// is caught and ignored, so nothing opens.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            try
            {
                // Comparison is by string, e.g. id 1234 matches DaPoluid "1234" but not "01234";
                // if ids repeat, the first match wins.
                var resultDash = LstDashActions
                                 .Where(x => x.DaPoluid == Convert.ToString(id))
                                 .ToList()
                                 .FirstOrDefault();
                // Codes not listed fall to default and open nothing.
                switch (Convert.ToString(resultDash.DaLobCode))
                {
                    
                    case "11": // BIKE
                    case "10": // MOTOR

                        // Bike and motor share the motor summary view model and page.
                        TransMotorSummaryViewModel objTransMotorSummaryViewModel = new TransMotorSummaryViewModel();
                        // DaType "Q" opens an existing quote and "R" starts a renewal; any other
                        // type opens nothing.
                        if (resultDash.DaType == "Q") // QUOTE
                        {
                            // Each Task.Run(...).Result or .Wait() blocks until its step ends, so
                            // details, button visibility and load run in this order before the
                            // page is pushed; a failing step throws AggregateException, which the
                            // outer catch swallows.
                            var result = Task.Run(async () => await objTransMotorSummaryViewModel.FetchPolicyDetails(id, "Q")).Result;
                            Task.Run(async () => await objTransMotorSummaryViewModel.OnLoadBtnVisibilityAsync(id)).Wait();
                            Task.Run(async () => await objTransMotorSummaryViewModel.OnLoadAsync(id)).Wait();
                            await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objTransMotorSummaryViewModel));
                        }
                        if (resultDash.DaType == "R") // PROPOSAL  Renew by Q
                        {
                            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                            {
                                TransMotorSummaryViewModel objSummaryViewModel = new TransMotorSummaryViewModel();
                                var requestObj = new RenewPolicyRequest();
                                var responseObj = new RenewPolicyResponse();

                                // The renewal request is always sent with line-of-business "10",
                                // since only the motor and bike case reaches here.
                                requestObj.pPolSysId = Convert.ToString(id);
                                requestObj.pSessionId = Session.ApiAuthToken;
                                requestObj.pLang = Session.Language;
                                requestObj.pUsrId = Session.UserId;
                                requestObj.pLobCode = "10";

                                // Only a success status with a non-null PropMobtPolicy opens the
                                // page; otherwise the mask closes and nothing is shown.
                                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", requestObj))
                                {
                                    if (response.IsSuccessStatusCode)
                                    {
                                        responseObj = await response.Content.ReadAsAsync<RenewPolicyResponse>();
                                        if (responseObj.PropMobtPolicy != null)
                                        {                                            
                                            objSummaryViewModel.VehicleInfo = responseObj.PropMobtVehicle;
                                            // The summary is loaded for the PolUid from the
                                            // renewal response, not for the id passed in.
                                            objSummaryViewModel.pPoluid = responseObj.PropMobtPolicy.PolUid;
                                            Task.Run(async () => await objSummaryViewModel.FetchPolicyDetails(objSummaryViewModel.pPoluid, "Q")).Wait();
                                            Task.Run(async () => await objSummaryViewModel.OnLoadAsync(objSummaryViewModel.pPoluid)).Wait();
                                            
                                            // Set after loading, so any value the load steps gave
                                            // these flags is replaced: pay and edit on, refer off.
                                            objSummaryViewModel.IsVisibleProceedtoPay = true;
                                            objSummaryViewModel.IsVisibleEdit = true;
                                            objSummaryViewModel.IsVisibleRefer = false;
                                            await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel));
                                        }
                                    }
                                }
                            }
                        }
                            
                        break;

                    case "40": // TRAVEL
                        TransTravelSummaryViewModel objTransTravelSummaryViewModel = new TransTravelSummaryViewModel();
                        // Travel, home and boat each fetch details first, then load, then push;
                        // unlike the motor quote path, they skip the button-visibility step.
                        var resultTravelQuote = Task.Run(async () => await objTransTravelSummaryViewModel.FetchPolicyDetails(id, "Q")).Result;
                        Task.Run(async () => await objTransTravelSummaryViewModel.OnLoadAsync(id)).Wait();
                        await Application.Current.MainPage.Navigation.PushAsync(new TravelSummaryPage(objTransTravelSummaryViewModel));
                        break;

                    case "30": // HOME
                        TransHomeSummaryViewModel objTransHomeSummaryViewModel = new TransHomeSummaryViewModel();
                        var resultHomeQuote = Task.Run(async () => await objTransHomeSummaryViewModel.FetchPolicyDetails(id, "Q")).Result;
                        Task.Run(async () => await objTransHomeSummaryViewModel.OnLoadAsync(id)).Wait();
                        await Application.Current.MainPage.Navigation.PushAsync(new HomeSummaryPage(objTransHomeSummaryViewModel));
                        break;

                    case "20": // BOAT
                        PleasureBoatSummaryViewModel objPleasureBoatSummaryViewModel = new PleasureBoatSummaryViewModel();
                        var resultBoatQuote = Task.Run(async () => await objPleasureBoatSummaryViewModel.FetchPolicyDetails(id, "Q")).Result;
                        Task.Run(async () => await objPleasureBoatSummaryViewModel.OnLoadAsync(id)).Wait();
                        await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(objPleasureBoatSummaryViewModel));
                        break;

                    case "50": // DOMESTICWORKER
                        TransDomesticSummaryViewModel objTransDomesticSummaryViewModel = new TransDomesticSummaryViewModel();
                        // Domestic worker loads before fetching details, the reverse of the order
                        // used for the other products.
                        Task.Run(async () => await objTransDomesticSummaryViewModel.OnLoadAsync(id)).Wait();
                        var resultDomesticQuote = Task.Run(async () => await objTransDomesticSummaryViewModel.FetchPolicyDetails(id, "Q")).Result;
                        await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersSummaryPage(objTransDomesticSummaryViewModel));
                        break;

                    default:
                        break;
                }

            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Clears all six product flags, posts the user's filter to the policy list endpoint and
        /// sets a flag for each product code found. For example, policies with codes 10, 10 and 40
        /// set only isMotorPolicy and isTravelPolicy. Exceptions are swallowed, and the finally
        /// block always publishes the flags and clears IsBusy.
        /// </summary>
        public async Task FnGetActivePolicies()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    IsBusy = true;
                    // Flags are reset first so that a line the user no longer holds shows false
                    // after a reload.
                    isMotorPolicy = false;
                    isHomePolicy = false;
                    isBikePolicy = false;
                    isTravelPolicy = false;
                    isPleasureBoatPolicy = false;
                    isDomesticPolicy = false;

                    // The filter is sent as key/value pairs: quote type ALL and the current user
                    // id.
                    var objSearchKeys = new List<SearchFilterItems>
                    {

                        new SearchFilterItems
                        {
                            SearchKey = "pQuotetype",
                            SearchValue = "ALL"
                        },
                        new SearchFilterItems
                        {
                            SearchKey = "pUserId",
                            SearchValue = Session.UserId
                        }
                    };

                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", objSearchKeys))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // Data may be null if the response body holds none; the foreach would
                            // then throw, and the finally block still raises the change
                            // notifications and resets IsBusy.
                            var resultDto = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                            var lstPolicies = (resultDto).Data;

                            foreach (var item in lstPolicies)
                            {
                                // Unknown codes are ignored, and repeated codes just set the same
                                // flag again.
                                switch (item.PolProdCode)
                                {
                                    case "10": // MOTOR
                                        isMotorPolicy = true;
                                        break;

                                    case "11": // BIKE
                                        isBikePolicy = true;
                                        break;

                                    case "30": // HOME
                                        isHomePolicy = true;
                                        break;

                                    case "40": // TRAVEL
                                        isTravelPolicy = true;
                                        break;

                                    case "20": // PLEASURE BOAT
                                        isPleasureBoatPolicy = true;
                                        break;

                                    case "50": // DOMESTIC HELPER
                                        isDomesticPolicy = true;
                                        break;

                                    default:

                                        break;
                                }
                                
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                // Raised even on a non-success status or an exception, so bindings show all flags
                // false in that case.
                OnPropertyChanged(nameof(isMotorPolicy));
                OnPropertyChanged(nameof(isDomesticPolicy));
                OnPropertyChanged(nameof(isPleasureBoatPolicy));
                OnPropertyChanged(nameof(isTravelPolicy));
                OnPropertyChanged(nameof(isHomePolicy));
                OnPropertyChanged(nameof(isBikePolicy));
                IsBusy = false;
            }
        }
    }
}
