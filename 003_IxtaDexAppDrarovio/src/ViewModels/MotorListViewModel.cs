/*
 * Drives a list of motor policies or quotes. It posts search filters to the policy list endpoint
 * and keeps the returned items, and it turns a tap on an item into a detail view or a renewal.
 * Both item commands make the same split on Session.UserId. With a user id set, a
 * TransMotorSummaryViewModel is loaded and pushed as a summary page; without one, an OTP is
 * requested for the policy id and a SearchQuoteVerificationPage is pushed. pQuoteType should be
 * set before a tap, since it picks the quote or policy branch and is handed on to the OTP screen.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class MotorListViewModel : BaseViewModel
    {
        /// <summary>
        /// Bound to an item's view action. A parameter that is not a MobtPolicyListItem is ignored
        /// without a call.
        /// </summary>
        public ICommand CmdViewPol { get; protected set; }
        public ICommand CmdViewRenew { get; protected set; }
        public string Lobcode { get; set; }
        /// <summary>
        /// Compared against "Q" only: any other value, including null, sends FetchPolicyDetails
        /// down the policy path and makes its OTP type RENEW.
        /// </summary>
        public string pQuoteType { get; set; }

        /// <summary>
        /// Replaced as a whole, not appended to, each time GetPolList gets a Status 1 response.
        /// </summary>
        public List<MobtPolicyListItem> LstPolicyListItems;


       
        public bool renewYn;
        private ObservableCollection<PolicyByProd> policyList;

        /// <summary>
        /// Only this setter raises PropertyChanged; writing the public renewYn field directly
        /// changes the value silently.
        /// </summary>
        public bool RenewYn
        {
            get { return renewYn; }
            set
            {
                this.renewYn = value;
                OnPropertyChanged("RenewYn");
            }
        }

        /// <summary>
        /// The getter never returns null. When nothing is stored it returns a fresh empty
        /// collection that is not kept, so items added to that instance do not change the stored
        /// state.
        /// </summary>
        public ObservableCollection<PolicyByProd> PolicyList { get 
            {
                if (this.policyList != null)
                {
                    return this.policyList;
                }
                return new ObservableCollection<PolicyByProd>();
            } 
            set 
            {
                this.policyList = value;
                OnPropertyChanged("PolicyList");
            }
        }

        public List<SearchFilterItems> LstFilteritems { get; set; }

        public MotorListViewModel() : base()
        {
            LstPolicyListItems = new List<MobtPolicyListItem>();
            
            // Each command forwards its parameter, which should be the tapped MobtPolicyListItem,
            // to the matching async handler.
            this.CmdViewPol = new Command(async y => await OnCmdViewPol_ClickAsync(y));
            this.CmdViewRenew = new Command(async y => await OnCmdRenew_ClickAsync(y));
        }

       

        async Task OnCmdViewPol_ClickAsync(object obj)
        {
            // The loading dialog stays up until the using block ends, which is after
            // FetchPolicyDetails has finished navigating; FetchPolicyDetails opens a second dialog
            // of its own.
            using (UserDialogs.Instance.Loading("Loading"))
            {
                var selectedItem = obj as MobtPolicyListItem;
                if (selectedItem != null)
                {
                    await FetchPolicyDetails(selectedItem.PolUid);
                }
            }
        }

        async Task OnCmdRenew_ClickAsync(object obj)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                var selectedItem = obj as MobtPolicyListItem;
                if (selectedItem != null)
                {
                    // Any exception from the renewal flow is caught and dropped here, so the
                    // command itself never faults.
                    try
                    {
                        await OnRenew_ClickAsync(selectedItem.PolUid);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// For building Search Request Parameters
        /// </summary>
        public void LoadPolicyDetails()
        {
            var lstFilteritems = new List<SearchFilterItems>();

            //For Policy No
            lstFilteritems.Add(new SearchFilterItems { SearchKey = "POL_NO", SearchValue = "P/100" });
        }

        /// <summary>
        /// Posts the filters unchanged and returns Data from a Status 1 response. A non-success
        /// HTTP code, any other Status value or an exception gives null.
        /// </summary>
        public async Task<List<MobtPolicyListItem>> GetPolListNew(List<SearchFilterItems> lstFilteritems)
        {
            try
            {
                IsBusy = true;

                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var lstPolicies = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);

                        if (lstPolicies.Status == 1)
                        {
                            return lstPolicies.Data;
                        }
                    }
                    else
                    {
                        var StatusCode = response.StatusCode;
                    }

                    this.IsBusy = false;
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Adds three filters to the caller's own list before posting, so the passed list is
        /// changed, and reusing one list across calls repeats these entries. On a Status 1 response
        /// the items are stored in LstPolicyListItems; the returned value is null on every path.
        /// </summary>
        public async Task<ObservableCollection<PolicyByProd>> GetPolList(List<SearchFilterItems> lstFilteritems)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                try
                {
                    IsBusy = true;

                    // When Session.UserId is null or empty this entry is still added, with neither
                    // key nor value set.
                    var temp = new SearchFilterItems();

                    if (!string.IsNullOrEmpty(Session.UserId))
                    {
                        temp.SearchKey = "pUserId";
                        temp.SearchValue = Session.UserId;
                    }

                    lstFilteritems.Add(temp);

                    var lobType = new SearchFilterItems();

                    lobType.SearchKey = "pLobCode";
                    // The same fixed code "10" is sent as pLobCode in OnRenew_ClickAsync.
                    lobType.SearchValue = "10";
                    lstFilteritems.Add(lobType);


                    var lang = new SearchFilterItems();
                    lang.SearchKey = "pLanguage";
                    lang.SearchValue = Session.Language;
                    lstFilteritems.Add(lang);


                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var lstPolicies = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);

                            if (lstPolicies.Status == 1)
                            {
                                this.LstPolicyListItems = lstPolicies.Data;
                                return null;
                            }
                        }
                        else
                        {
                            var StatusCode = response.StatusCode;
                        }

                        this.IsBusy = false;
                    }
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        /// <summary>
        /// With a user id, posts a RenewPolicyRequest and, if a policy comes back, opens
        /// MotorSummaryPage for it. It returns after that request whether or not a policy came
        /// back. Without a user id, it asks for a RENEW OTP for the original id and opens the
        /// verification page.
        /// </summary>
        public async Task OnRenew_ClickAsync(long id)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                if (!string.IsNullOrEmpty(Session.UserId))
                {
                    TransMotorSummaryViewModel objSummaryViewModel = new TransMotorSummaryViewModel();

                    RenewPolicyRequest renewPolicyRequest = new RenewPolicyRequest();
                    RenewPolicyResponse retVal = new RenewPolicyResponse();

                    // The id is sent as its decimal string, e.g. 12345 becomes "12345".
                    renewPolicyRequest.pPolSysId = Convert.ToString(id);
                    renewPolicyRequest.pSessionId = Session.ApiAuthToken;
                    renewPolicyRequest.pLang = Session.Language;
                    renewPolicyRequest.pUsrId = Session.UserId;
                    renewPolicyRequest.pLobCode = "10";

                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", renewPolicyRequest))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            retVal = await response.Content.ReadAsAsync<RenewPolicyResponse>();
                            if (retVal.PropMobtPolicy != null)
                            {
                                objSummaryViewModel.VehicleInfo = retVal.PropMobtVehicle;
                                // The summary is built from the PolUid in the response, not from
                                // the id passed in, and it is fetched as type "Q" whatever
                                // pQuoteType holds.
                                objSummaryViewModel.pPoluid = retVal.PropMobtPolicy.PolUid;

                                // Both loads run on the same view model and finish before the page
                                // is pushed, so the page opens with the data already in place.
                                await objSummaryViewModel.FetchPolicyDetails(objSummaryViewModel.pPoluid, "Q"); //call FetchPolicyDetails method

                                await objSummaryViewModel.OnLoadAsync(objSummaryViewModel.pPoluid); //call OnLoadAsync method

                                // Payment and edit are shown and refer is hidden for a renewed
                                // policy.
                                objSummaryViewModel.IsVisibleProceedtoPay = true;
                                objSummaryViewModel.IsVisibleEdit = true;
                                objSummaryViewModel.IsVisibleRefer = false;

                                await App.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel)); //For Quote/Renewal
                            }
                        }

                        // This return keeps a logged-in user out of the OTP path below even when
                        // the renewal response is unsuccessful or holds no policy.
                        return;
                    }
                }

                SearchQuoteViewModel objSearchQuoteViewModel = new SearchQuoteViewModel();
                objSearchQuoteViewModel.pQuoteType = pQuoteType;
                // SearchQuoteViewModel takes RenewYn as the string "Y", unlike the bool of the
                // same name in this class; FetchPolicyDetails sets "N".
                objSearchQuoteViewModel.RenewYn = "Y";
                objSearchQuoteViewModel.Poluid = id;

                RetrieveOtpRequest retrieveOtpRequest = new RetrieveOtpRequest();
                retrieveOtpRequest.Refuid = Convert.ToString(id);
                retrieveOtpRequest.Type = "RENEW";

                using (var response = await _httpClient.PostAsJsonAsync("/Api/General/GenerateRetrieveOTP", retrieveOtpRequest))
                {
                    // The body is read without checking the status code. Navigation happens only
                    // when a response object comes back whose Data is a non-empty string.
                    ApiResponse<string> objResponse = await response.Content.ReadAsAsync<Shared.Models.ApiResponse<string>>();
                    if (objResponse != null)
                    {
                        objSearchQuoteViewModel.GeneratedOtp = objResponse.Data;

                        if (!string.IsNullOrEmpty(objSearchQuoteViewModel.GeneratedOtp))
                        {
                            await App.Current.MainPage.Navigation.PushAsync(new SearchQuoteVerificationPage(objSearchQuoteViewModel));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a logged-in user, loads a TransMotorSummaryViewModel for the id and pushes the quote
        /// or policy summary page, depending on pQuoteType. Without a user id it requests an OTP
        /// and pushes the verification page. It returns null on every path, and exceptions are
        /// caught and dropped.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                try
                {
                    if (!string.IsNullOrEmpty(Session.UserId))
                    {

                        var objSummaryViewModel = new TransMotorSummaryViewModel();

                        await objSummaryViewModel.FetchPolicyDetails(id, pQuoteType); //call FetchPolicyDetails method

                        // "Q" loads quote data and button visibility for MotorSummaryPage. Any
                        // other value loads the policy core data and renewal due state for
                        // MotorPolicySummaryPage.
                        if (pQuoteType == "Q")
                        {
                            await objSummaryViewModel.OnLoadAsync(id); //call OnLoadAsync method
                            await objSummaryViewModel.OnLoadBtnVisibilityAsync(id);

                            await App.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel));//For Quote/Renewal
                        }
                        else
                        {
                            await objSummaryViewModel.OnLoadAsyncPolicyCore(id);

                            await objSummaryViewModel.PolicyDueforRenewal(id);

                            await App.Current.MainPage.Navigation.PushAsync(new MotorPolicySummaryPage(objSummaryViewModel));  //For Policy
                        }

                        return null;
                    }

                    SearchQuoteViewModel objSearchQuoteViewModel = new SearchQuoteViewModel();
                    objSearchQuoteViewModel.pQuoteType = pQuoteType;
                    // "N" marks this as the view flow, against "Y" for renewals in
                    // OnRenew_ClickAsync.
                    objSearchQuoteViewModel.RenewYn = "N";
                    objSearchQuoteViewModel.Poluid = id; 

                    RetrieveOtpRequest retrieveOtpRequest = new RetrieveOtpRequest();
                    retrieveOtpRequest.Refuid = Convert.ToString(id);
                    // For example, pQuoteType "Q" sends QUOTE, while "P" or null sends RENEW.
                    if (objSearchQuoteViewModel.pQuoteType == "Q")
                    {
                        retrieveOtpRequest.Type = "QUOTE";
                    }
                    else
                    {
                        retrieveOtpRequest.Type = "RENEW";
                    }
                    
                    using (var response = await _httpClient.PostAsJsonAsync("/Api/General/GenerateRetrieveOTP", retrieveOtpRequest))
                    {
                        // As in OnRenew_ClickAsync, the status code is not checked and the page
                        // opens only for a non-empty Data string.
                        ApiResponse<string> objResponse = await response.Content.ReadAsAsync<Shared.Models.ApiResponse<string>>();
                        if (objResponse != null)
                        {
                            objSearchQuoteViewModel.GeneratedOtp = objResponse.Data;

                            if (!string.IsNullOrEmpty(objSearchQuoteViewModel.GeneratedOtp))
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new SearchQuoteVerificationPage(objSearchQuoteViewModel));
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                return null;
            }
        }
    }
}
