/*
 * Drives a product home screen. The line-of-business code in pLobCode selects the background
 * image, the localized title, and which page, list, document or notice each command opens. The
 * constructor wires eight commands to private handlers and marks the user as guest or logged in,
 * depending on whether Session.UserId is empty. Each handler shows a loading overlay and branches
 * on pLobCode, so a code with no matching branch does nothing. The three FnGetActive methods post
 * the same three-part filter, with type P, R or Q, to one listing endpoint and store the returned
 * item count, raising a change notice so bound counters refresh.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class ProductsHomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Image file for the screen background, chosen from pLobCode. Any code not listed,
        /// including null, falls to the default branch, which returns the same image as code 40.
        /// </summary>
        public String ProdBg
        {
            get
            {
                switch (pLobCode)
                {
                    case "10":
                        return "Prod_Home_Motor.png";                        
                    case "40":
                        return "Prod_HOme_Travel.png";                        
                    case "30":
                        return "Prod_Home_Home.png";
                    case "20":
                        return "Prod_Home_PleasureCraft.png";
                    case "50":
                        return "Prod_Home_Domestic.png";
                    case "11":
                        return "Prod_Home_Bike.png";
                    default:
                        return "Prod_HOme_Travel.png";
                }
            }
        }

        /// <summary>
        /// Localized heading for the current code, looked up in the ResGeneral resource set. Only
        /// the default branch uses the LocalizationResourceManager created below, passing just the
        /// LobTitleTravel key.
        /// </summary>
        public string ProdTitle
        {
            get{
                var localizationService = new LocalizationResourceManager();
                switch (pLobCode)
                {
                    case "10":
                        return Localizer.GetLabel("ResGeneral", "LobTitleMotor");
                    case "11":
                        return Localizer.GetLabel("ResGeneral", "LobTitleByke");
                    case "40":
                        return Localizer.GetLabel("ResGeneral", "LobTitleTravel");
                    case "30":
                        return Localizer.GetLabel("ResGeneral", "LobTitleHome");                        
                    case "20":
                        return Localizer.GetLabel("ResGeneral", "LobTitlePleasureBoat");                       
                    case "50":
                        return Localizer.GetLabel("ResGeneral", "LobTitleDomestic");
                    default:
                        return localizationService.GetLocalizedString("LobTitleTravel");                        
                }
            }
        }
        
        /// <summary>
        /// The view binds to these commands, and each one is assigned once in the constructor.
        /// </summary>
        public ICommand CmdNewQuote { get; protected set; }
        public ICommand CmdQuoteListing { get; protected set; }
        public ICommand CmdViewBenefits { get; protected set; }
        public ICommand CmdRenewPolicy { get; protected set; }
        public ICommand CmdPolicyListing { get; protected set; }
        public ICommand CmdReportClaim { get; protected set; }
        public ICommand CmdSearchQuote { get; protected set; }
        public ICommand CmdSearchRenewalPolicy { get; protected set; }
        /// <summary>
        /// Greeting text, built once in the constructor from Session.UserName and never updated
        /// afterwards.
        /// </summary>
        public string pUserName { get; set; }
        public string pLob { get; set; }
        /// <summary>
        /// Line-of-business code that nearly every branch in this class compares against. Set it
        /// before the view reads ProdBg or ProdTitle and before calling the FnGetActive methods,
        /// because setting it raises no change notice.
        /// </summary>
        public string pLobCode { get; set; }
        public string pMyPolicy { get; set; }
        /// <summary>
        /// Counters filled by the FnGetActive methods. Each is reset to 0 before its request and
        /// stays 0 if the response status is not a success.
        /// </summary>
        public int pCountPolicies { get; set; }
        public int pCountRenewals { get; set; }
        public int pCountQuotes { get; set; }
        /// <summary>
        /// Set once in the constructor to opposite values.
        /// </summary>
        public bool isGuest { get; set; }
        public bool loggedUser { get; set; }

        public ProductsHomeViewModel()
        {
            // Session.UserName is read only here, so the greeting reflects the session at the
            // moment the view model is built.
            pUserName = "Welcome " + Session.UserName;
            // Each async lambda becomes a fire-and-forget action, so the command returns before
            // the handler's navigation finishes.
            CmdNewQuote = new Command(async () => await OnewQuote_ClickAsync());
            CmdQuoteListing = new Command(async () => await OnQuoteListing_ClickAsync());
            CmdRenewPolicy = new Command(async () => await OnRenewPolicy_ClickAsync());
            CmdReportClaim = new Command(async () => await OnReportClaim_ClickAsync());
            CmdPolicyListing = new Command(async () => await OPolicyListing_ClickAsync());
            CmdViewBenefits = new Command(async () => await OnBenefits_ClickAsync());
            CmdSearchQuote = new Command(async () => await OnSearchQuote_ClickAsync());
            CmdSearchRenewalPolicy = new Command(async () => await OnSearchRenewalPolicy_ClickAsync());
            // A null user id and an empty one both make the screen a guest screen.
            if (String.IsNullOrEmpty(Session.UserId))
            {
                isGuest = true;
                loggedUser = false;                                
            }
            else
            {
                isGuest = false;
                loggedUser = true;
            }
        }
        private async Task OnSearchQuote_ClickAsync()
        {
            // The overlay is shown while the search page is pushed and hidden when the using block
            // disposes it. "Q" is the same type that FnGetActiveQuotes sends.
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                await Application.Current.MainPage.Navigation.PushAsync(new SearchQuote(pLobCode,"Q"));
            }
        }

        private async Task OnSearchRenewalPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                // "R" is the same type that FnGetActiveRenewals sends.
                await Application.Current.MainPage.Navigation.PushAsync(new SearchQuote(pLobCode, "R"));
            }
        }

        private async Task OnReportClaim_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                // Opens a chat with a fixed number and a prefilled message, whatever pLobCode is.
                // Nothing here is awaited, so the overlay is disposed right after the call
                // returns.
                Xamarin.Forms.OpenWhatsApp.Chat.Open("+15550100199", "Enquiry From : Mobileapp"); 
            }
        }

        private async Task OnBenefits_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                // Opens a benefits PDF in the system-preferred browser, and codes 10 and 11 open
                // the same document. The checks are separate ifs, but the codes differ, so at most
                // one matches and any unlisted code opens nothing.
                if (pLobCode== "10")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/Motor_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
                if (pLobCode == "11")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/Motor_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
                if (pLobCode == "30")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/Home_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
                if (pLobCode == "40")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/Travel_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
                if (pLobCode == "50")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/Domestic_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
                if (pLobCode == "20")
                {
                    await Browser.OpenAsync("https://insure.example/Content/Documents/PleasureBoat_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
            }                
           
        }

        /// <summary>
        /// Only codes 10 and 30 are handled. Code 10 opens MotorListPage with type "R", code 30
        /// shows a notice instead of a page, and any other code does nothing.
        /// </summary>
        private async Task OnRenewPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                if (pLobCode== "10")
                {
                    MotorListViewModel viewModel = new MotorListViewModel();
                    string QuoteType = "R";
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage(QuoteType));
                }
                if (pLobCode == "30")
                {
                    await Application.Current.MainPage.DisplayAlert("Success", "We want you to have the best digital experience with us You will be able to buy our awesome mobile app products soon", "OK");

                }
            }                
        }

        /// <summary>
        /// Opens the new-quote page for the current code. Code 11 reuses MotorPage with the "Y"
        /// argument, code 30 only shows a notice, and unlisted codes do nothing.
        /// </summary>
        private async Task OnewQuote_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                if (pLobCode== "10")
                {
                   await Application.Current.MainPage.Navigation.PushAsync(new MotorPage());
                }
                if (pLobCode == "11")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorPage("Y"));
                }
                if (pLobCode == "30")
                {
                    await Application.Current.MainPage.DisplayAlert("Success", "We want you to have the best digital experience with us You will be able to buy our awesome mobile app products soon", "OK");

                }
                if(pLobCode == "20")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoat());
                }
                if (pLobCode == "40")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new TravelPage());
                }
                if (pLobCode == "50")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkers());
                }
            }                
        }

        /// <summary>
        /// Opens the list for type "Q". Codes 10 and 11 both open MotorListPage with the same
        /// argument, so that page receives nothing that tells them apart, and code 30 shows a
        /// notice instead.
        /// </summary>
        private async Task OnQuoteListing_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                var QuoteType = "Q";
                if (pLobCode == "10")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage(QuoteType));
                }
                if (pLobCode == "11")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage(QuoteType));
                }
                if (pLobCode == "30")
                {
                    await Application.Current.MainPage.DisplayAlert("Success", "We want you to have the best digital experience with us You will be able to buy our awesome mobile app products soon", "OK");

                }
                if (pLobCode == "20")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatListPage(QuoteType));
                }
                if (pLobCode == "50")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersListPage(QuoteType));
                }
                if (pLobCode == "40")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new TravelListPage(QuoteType));
                }
            }                
        }

        /// <summary>
        /// Counts the items returned for type P, the session user id and the current pLobCode. Call
        /// it after pLobCode is set. Any exception is caught and ignored, so the caller never sees
        /// an error.
        /// </summary>
        public async Task FnGetActivePolicies()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
                {
                    IsBusy = true;
                    // Reset before the request so that a non-success status leaves the count at 0.
                    // No change notice is raised for this reset.
                    pCountPolicies = 0;
                    List<SearchFilterItems> searchList = new List<SearchFilterItems>
                    {
                        new SearchFilterItems() { SearchKey = "pQuotetype", SearchValue="P" },
                        new SearchFilterItems() { SearchKey = "pUserId", SearchValue = Session.UserId },
                        new SearchFilterItems() { SearchKey = "pLobCode", SearchValue = pLobCode },
                    };
                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", searchList))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            ApiResponse<List<MobtPolicyListItem>> result = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                            // For example, three items in Data set pCountPolicies to 3. The notice
                            // is raised by name because the auto-property raises none itself.
                            pCountPolicies = result.Data.Count;
                            OnPropertyChanged("pCountPolicies");
                        }
                        // Cleared inside the response block, after both the success and the
                        // non-success path.
                        IsBusy = false;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Same flow as FnGetActivePolicies, but with type R, and the count is stored in
        /// pCountRenewals.
        /// </summary>
        public async Task FnGetActiveRenewals()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
                {
                    IsBusy = true;
                    pCountRenewals = 0;
                    List<SearchFilterItems> searchList = new List<SearchFilterItems>
                    {
                        new SearchFilterItems() { SearchKey = "pQuotetype", SearchValue="R" },
                        new SearchFilterItems() { SearchKey = "pUserId", SearchValue = Session.UserId },
                        new SearchFilterItems() { SearchKey = "pLobCode", SearchValue = pLobCode },
                    };
                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", searchList))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            ApiResponse<List<MobtPolicyListItem>> result = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                            pCountRenewals = result.Data.Count;
                            OnPropertyChanged("pCountRenewals");

                        }
                        IsBusy = false;
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Same flow as FnGetActivePolicies, but with type Q, and the count is stored in
        /// pCountQuotes.
        /// </summary>
        public async Task FnGetActiveQuotes()
        {
            try
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
                {
                    IsBusy = true;
                    pCountQuotes = 0;
                    List<SearchFilterItems> searchList = new List<SearchFilterItems>
                {
                        new SearchFilterItems() { SearchKey = "pQuotetype", SearchValue="Q" },
                        new SearchFilterItems() { SearchKey = "pUserId", SearchValue = Session.UserId },
                        new SearchFilterItems() { SearchKey = "pLobCode", SearchValue = pLobCode },
                    };
                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", searchList))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            ApiResponse<List<MobtPolicyListItem>> result = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                            pCountQuotes = result.Data.Count;
                            OnPropertyChanged("pCountQuotes");
                        }
                        IsBusy = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the list for type "P". Unlike the quote listing, code 11 has no branch here, and
        /// code 30 opens HomeListPage instead of showing a notice.
        /// </summary>
        private async Task OPolicyListing_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
            {
                var QuoteType = "P";
                if (pLobCode == "10")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage(QuoteType));

                }
                if (pLobCode == "30")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new HomeListPage(QuoteType));

                }
                if (pLobCode == "20")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatListPage(QuoteType));

                }
                if (pLobCode == "50")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersListPage(QuoteType));

                }
                if (pLobCode == "40")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new TravelListPage(QuoteType));

                }
            }                
        }
    }
}
