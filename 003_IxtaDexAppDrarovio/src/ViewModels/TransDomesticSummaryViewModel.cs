/*
 * Drives a policy summary screen. It loads a policy and its summary lines from the policy API,
 * decides whether the pay and renew buttons show, and routes the user to edit, renew, email,
 * benefits or payment. FetchPolicyDetails records the policy id in pPoluid and sets button
 * visibility. OnLoadAsync or OnLoadAsyncPolicyCore fills PolicyInfo. Every command handler works
 * from pPoluid, so one of the loaders must run first. A successful renewal replaces pPoluid with
 * the renewed policy's id, reloads both parts and pushes a new summary page bound to this same
 * instance.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class TransDomesticSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for PolicyInfo; OnPayment_ClickAsync reads it directly, so it sees
        /// whatever the loaders last stored through the setter.
        /// </summary>
        private MobtPolicy policyInfo;
        /// <summary>
        /// Must be true before OnPayment_ClickAsync does anything beyond showing the terms error
        /// alert.
        /// </summary>
        public bool varagreeterms { get; set; }
        public ICommand CmdProceedPay { get; protected set; }
        /// <summary>
        /// Policy id shared by every command handler; set by FetchPolicyDetails and overwritten by
        /// a successful renewal.
        /// </summary>
        public long pPoluid { get; set; }
        public ICommand CmdStepEdit { get; protected set; }
        public List<QuoteSummaryResponse> QuoteSummary { get; set; }
        public List<SummaryDetails> QuoteSummaryDetails { get; set; }
        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set { policyInfo = value; }
        }
        public string pIsRenew { get; set; }
        /// <summary>
        /// Set by FetchPolicyDetails (true only for type "R") and by PolicyDueforRenewal (true when
        /// the policy is in the renewal list).
        /// </summary>
        public bool btnRenewvisible { get; set; }
        /// <summary>
        /// True for any policy type other than "P" or "R", for example the "Q" passed during
        /// renewal.
        /// </summary>
        public bool btnvisible { get; set; }
        public ICommand CmdStepRenew { get; protected set; }
        public ICommand CmdBenefits { get; protected set; }        
        public ICommand CmdEmailPolicy { get; protected set; }
        public TransDomesticSummaryViewModel()
        {
            // Starts with an empty policy so OnPayment_ClickAsync has an object to read before any
            // loader fills it.
            policyInfo = new MobtPolicy();
            CmdStepEdit = new Command(async () => await OnEdit_ClickAsync());
            CmdProceedPay = new Command(async () => await OnPayment_ClickAsync());
            CmdStepRenew = new Command(async () => await OnRenew_ClickAsync());
            CmdBenefits = new Command(async () => await OnBenefits_ClickAsync());
            CmdEmailPolicy = new Command(async () => await OnEmailPolicy_ClickAsync());
        }

        /// <summary>
        /// Refetches the full policy and opens the worker entry page in edit mode. Worker type and
        /// period are preselected by matching codes from the fetched policy; if no code matches,
        /// FirstOrDefault leaves that selection null. A non-success response leaves the user on
        /// this page with no message.
        /// </summary>
        private async Task OnEdit_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                using (var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{pPoluid}"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var objFetchPolicyDetails = await response.Content.ReadAsAsync<FetchPolicyResponse>();
                        TransDomesticWorkersViewModel model = new TransDomesticWorkersViewModel();
                        model.EditmodeYn = "Y";
                        model.PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;
                        model.SelectedWorkerType = model.LstWorkerType.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolWorkerType);
                        model.SelectedPolicyPeriod = model.LstPolicyPeriod.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolPeriod);
                        await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkers(model));
                    }
                }
            }
        }

        /// <summary>
        /// Asks the server to send the policy documents, identifying the user from Session values
        /// and sending the fixed message-type and code values as they stand. The success alert
        /// appears only on a success status; otherwise the loading dialog simply closes.
        /// </summary>
        private async Task OnEmailPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                var objEmailPolicyRequest = new EmailPolicyRequest();
                objEmailPolicyRequest.EmailId = Session.EmailAddress;
                objEmailPolicyRequest.MobNo = Session.MobileNo;
                objEmailPolicyRequest.MsgType = "E";
                objEmailPolicyRequest.Poluid = Convert.ToString(pPoluid);
                objEmailPolicyRequest.SmcUid = "2";
                objEmailPolicyRequest.UserID = Session.UserId;
                objEmailPolicyRequest.LobCode = "50";
                objEmailPolicyRequest.Language = Session.Language;
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/SendPolicyEmail", objEmailPolicyRequest))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert("Success", "Your Policy documents has been successfully emailed to your registered email", "OK");
                    }
                }
            }
        }

        private async Task OnBenefits_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The loading dialog is disposed once OpenAsync returns.
                await Browser.OpenAsync("https://insure.example/Content/Documents/Domestic_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
            }
        }

        /// <summary>
        /// Loads only the core policy record. A null body keeps the previous PolicyInfo instead of
        /// clearing it.
        /// </summary>
        public async Task OnLoadAsyncPolicyCore(long id)
        {
            using (var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicyCore/{id}"))
            {
                if (response.IsSuccessStatusCode)
                {
                    var objMobtPolicy = await response.Content.ReadAsAsync<MobtPolicy>();
                    if (objMobtPolicy != null)
                    {
                        PolicyInfo = objMobtPolicy;
                    }
                }
            }
        }

        /// <summary>
        /// Requests the user's renewal-type policy list for this line code and shows Renew when id
        /// is among the returned items. It only ever sets btnRenewvisible to true; a value already
        /// true is never cleared here. Any exception, including one from a null Data, is swallowed.
        /// </summary>
        public async Task PolicyDueforRenewal(long id)
        {
            try
            {
                this.IsBusy = true;
                var request = new List<SearchFilterItems>()
                {
                    new SearchFilterItems()
                    {
                        SearchKey="pQuotetype",
                        SearchValue="R"
                    },
                    new SearchFilterItems()
                    {
                        SearchKey="pUserId",
                        SearchValue=Session.UserId
                    },
                    new SearchFilterItems()
                    {
                        SearchKey="pLobCode",
                        SearchValue="50"
                    }
                };
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", request))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var apiResponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        // Yields the first item whose PolUid equals id, or null when none matches.
                        var objPolId = apiResponse.Data.Where(x => x.PolUid == id).ToList().FirstOrDefault();
                        if (objPolId != null)
                        {
                            btnRenewvisible = true;
                        }
                    }
                    // Busy is cleared here when a response arrives; the finally block also clears
                    // it when an exception is swallowed by the empty catch.
                    this.IsBusy = false;
                }
            }
            catch (Exception) { }
            finally
            {
                this.IsBusy = false;
            }
        }

        /// <summary>
        /// Requests a renewal for the current policy, sending the session token, language and user
        /// id from Session.
        /// </summary>
        private async Task OnRenew_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                var objRenewRequest = new RenewPolicyRequest();
                var objRenewResponse = new RenewPolicyResponse();
                objRenewRequest.pPolSysId = Convert.ToString(pPoluid);
                objRenewRequest.pSessionId = Session.ApiAuthToken;
                objRenewRequest.pLang = Session.Language;
                objRenewRequest.pUsrId = Session.UserId;
                objRenewRequest.pLobCode = "50";
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", objRenewRequest))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        objRenewResponse = await response.Content.ReadAsAsync<RenewPolicyResponse>();
                        if (objRenewResponse.PropMobtPolicy != null)
                        {
                            // From here on, every handler works on the renewed policy's id, not
                            // the original one.
                            pPoluid = objRenewResponse.PropMobtPolicy.PolUid;
                            // Both loaders run on the thread pool and block until done, so that
                            // QuoteSummary and PolicyInfo are filled before the new page is built
                            // from this view model. Type "Q" makes btnvisible true and
                            // btnRenewvisible false for that page.
                            Task.Run(async () => await FetchPolicyDetails(pPoluid, "Q")).Wait();
                            Task.Run(async () => await OnLoadAsync(pPoluid)).Wait();
                            // The new summary page gets this same instance, so it shares all state
                            // with the page that started the renewal.
                            await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersSummaryPage(this));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike OnLoadAsyncPolicyCore, this assigns PropMobtPolicy without a null check, so a
        /// response lacking it sets PolicyInfo to null.
        /// </summary>
        public async Task OnLoadAsync(long id)
        {
            using (var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{id}"))
            {
                if (response.IsSuccessStatusCode)
                {
                    var objFetchPolicyDetails = await response.Content.ReadAsAsync<FetchPolicyResponse>();
                    if (objFetchPolicyDetails != null)
                    {
                        PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;
                    }
                }
            }
        }

        /// <summary>
        /// Proceeds only when terms are accepted. A start date already in the past is moved to now,
        /// and the end becomes one year later less a day. For example, a start on the 10th of a
        /// month gives an end on the 9th of the same month next year. The dates are shown to the
        /// user before payment opens.
        /// </summary>
        private async Task OnPayment_ClickAsync()
        {
            if (varagreeterms)
            {
                using (var dialog = UserDialogs.Instance.Loading("Loading"))
                {
                    // Convert.ToDateTime returns DateTime.MinValue for null, which is in the past
                    // and so takes the reset branch.
                    DateTime PolFrmDt = Convert.ToDateTime(policyInfo.PolFmDt);
                    DateTime PolToDt = Convert.ToDateTime(policyInfo.PolToDt);
                    if (PolFrmDt < (DateTime.Now))
                    {
                        PolFrmDt = (DateTime.Now);
                        PolToDt = PolFrmDt.AddMonths(12).AddDays(-1);
                    }
                    var objquoteUdateReq = new QuoteUpdateRequest();
                    objquoteUdateReq.Type = "POL_FM_DT";
                    objquoteUdateReq.Poluid = Convert.ToString(pPoluid);
                    using (var quoteupdateresponse = await _httpClient.PostAsJsonAsync($"/Api/Policy/UpdateQuoteByType", objquoteUdateReq))
                    {
                        if (quoteupdateresponse.IsSuccessStatusCode)
                        {
                            // The "dd/M/yyyy" format pads the day to two digits but not the month,
                            // so the 5th of March prints as 05/3 followed by the year.
                            await Application.Current.MainPage.DisplayAlert("Warning", "Kindly note the Policy From Date as " + PolFrmDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture) + " and Policy to date as " + PolToDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture), "OK");
                            // The payment page gets the gateway address with the policy id
                            // appended, plus the line code and id.
                            await Application.Current.MainPage.Navigation.PushAsync(new OtherWebViewPage(Models.AppConstant.paymentGatewayurl + pPoluid.ToString(), "50", pPoluid));
                        }
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Kindly accept the terms and Conditions to proceed", "OK");
            }
        }

        /// <summary>
        /// pPoluid and button visibility are set before the request, so they change even when the
        /// call fails. On success, QuoteSummary holds the whole response, while QuoteSummaryDetails
        /// ends up holding the Summary of the last item. Exceptions are swallowed.
        /// </summary>
        public async Task<List<QuoteSummaryResponse>> FetchPolicyDetails(long id, string pPoltype)
        {
            try
            {
                pPoluid = id;
                // Reset first, so an empty or failed response leaves an empty list rather than
                // lines from an earlier policy.
                QuoteSummaryDetails = new List<SummaryDetails>();
                var objQuoteRequest = new QuoteSummaryRequest();
                objQuoteRequest.Poluid = id;
                objQuoteRequest.Language = Session.Language;
                objQuoteRequest.PollobCode = "50";
                objQuoteRequest.PolType = pPoltype;
                if (pPoltype == "P" || pPoltype == "R")
                {
                    btnvisible = false;
                }
                else
                {
                    btnvisible = true;
                }
                if (pPoltype == "R")
                {
                    btnRenewvisible = true;
                }
                else
                {
                    btnRenewvisible = false;
                }
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/GePolicyDetails", objQuoteRequest))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var summaryresponse = await response.Content.ReadAsAsync<List<QuoteSummaryResponse>>();
                        QuoteSummary = summaryresponse;
                        foreach (var item in summaryresponse)
                        {
                            QuoteSummaryDetails = item.Summary;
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
