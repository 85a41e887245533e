/*
 * Loads one policy and its quote summary from the HTTP API into properties a summary page can bind
 * to, and exposes commands to edit the quote, pay, renew, email the policy documents and open a
 * benefits document. The shared state is pPoluid plus PolicyInfo, QuoteSummary and
 * QuoteSummaryDetails. FetchPolicyDetails and OnLoadAsync or OnLoadAsyncPolicyCore fill that
 * state, and the commands read pPoluid and policyInfo, so loading has to happen before the
 * commands are used. Renewal creates a new quote, points this same view model at it and pushes a
 * new summary page that uses it.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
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
    public class PleasureBoatSummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for PolicyInfo. The constructor starts it as an empty MobtPolicy, so
        /// payment can read its dates even before any load. The loaders replace it only when the
        /// response succeeds and its body is non-null.
        /// </summary>
        private MobtPolicy policyInfo;
        /// <summary>
        /// Id of the policy the commands act on. FetchPolicyDetails sets it, and OnRenew_ClickAsync
        /// changes it to the renewed quote's id.
        /// </summary>
        public long pPoluid { get; set; }
        public ICommand CmdStepEdit { get; protected set; }
        /// <summary>
        /// Payment goes ahead only when this is true. Otherwise OnPayment_ClickAsync shows an error
        /// instead.
        /// </summary>
        public bool varagreeterms { get; set; }
        public ICommand CmdProceedPay { get; protected set; }
        public string pIsRenew { get; set; }
        public bool btnRenewvisible { get; set; }
        public bool btnvisible { get; set; }
        public ICommand CmdStepRenew { get; protected set; }
        public ICommand CmdBenefits { get; protected set; }
        public ICommand CmdEmailPolicy { get; protected set; }

        public List<QuoteSummaryResponse> QuoteSummary { get; set; }
        public List<SummaryDetails> QuoteSummaryDetails { get; set; }
        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set
            {
                policyInfo = value;
            }
        }
        /// <summary>
        /// Each command wraps one private async handler, so the page's bindings start the matching
        /// request flow.
        /// </summary>
        public PleasureBoatSummaryViewModel()
        {
            policyInfo = new MobtPolicy();
            CmdStepEdit = new Command(async () => await OnEdit_ClickAsync());
            CmdProceedPay = new Command(async () => await OnPayment_ClickAsync());
            CmdStepRenew = new Command(async () => await OnRenew_ClickAsync());
            CmdBenefits = new Command(async () => await OnBenefits_ClickAsync());
            CmdEmailPolicy = new Command(async () => await OnEmailPolicy_ClickAsync());

        }

        /// <summary>
        /// Fetches the full policy again and opens the edit page on a new PleasureBoatViewModel in
        /// edit mode, pre-filled with the fetched policy and shipment.
        /// </summary>
        private async Task OnEdit_ClickAsync()
        {
            // Disposing the loading dialog hides it when the block exits, including through the
            // early return or an exception.
            using (UserDialogs.Instance.Loading())
            {
                using (var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{pPoluid}"))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var objFetchPolicyDetails = await response.Content.ReadAsAsync<FetchPolicyResponse>();

                        PleasureBoatViewModel vm = new PleasureBoatViewModel();
                       
                        vm.PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;

                        vm.EditmodeYn = "Y";

                        vm.ShipmentInfo = objFetchPolicyDetails.PropMobtShipment;

                        // Each selection is the list entry whose Code matches the stored shipment
                        // value. A code with no match leaves that selection null.
                        vm.SelectedVesselType = vm.LstVesselType.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtShipment.ShipVesType);
                        vm.SelectedVesselUsage = vm.LstVesselUsage.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtShipment.ShipVesUsage);
                        vm.SelectedVesYearBuilt = vm.LstVesYearBuilt.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtShipment.ShipVesYearBuilt);

                        await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoat(vm));
                       
                    }
                    else
                    {
                        // On a failed status the method returns without any message. The loading
                        // dialog is then dismissed.
                        var errorResponse = response.StatusCode;
                        return;
                    }
                }

            }
        }

        /// <summary>
        /// Replaces PolicyInfo with the policy part of the FetchPolicy response. On a failed status
        /// or a null body, the current PolicyInfo stays as it was.
        /// </summary>
        public async Task OnLoadAsync(long id)
        {
            var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{id}");
            // The response is not in a using block, so the finally disposes it even when reading
            // or deserialising the body throws.
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    FetchPolicyResponse objFetchPolicyDetails = await response.Content.ReadAsAsync<FetchPolicyResponse>();

                    if (objFetchPolicyDetails != null)
                    {
                        this.PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;
                    }
                }
            }
            finally
            {
                if (response != null)
                {
                    response.Dispose();
                }
            }
        }

        /// <summary>
        /// Works out the cover period, sends the from-date update for pPoluid, tells the user the
        /// final dates and then opens the payment gateway page.
        /// </summary>
        private async Task OnPayment_ClickAsync()
        {
            if (varagreeterms == true)
            {
                using (UserDialogs.Instance.Loading())
                {

                    // Convert.ToDateTime turns a null value into DateTime.MinValue. That value is
                    // earlier than now, so the next branch replaces it with today.
                    DateTime PolFrmDt = Convert.ToDateTime(policyInfo.PolFmDt);
                    DateTime PolToDt = Convert.ToDateTime(policyInfo.PolToDt);

                    // A start date already in the past moves to the current moment, and the end
                    // becomes one day short of twelve months later. For example, a quote starting
                    // ten days ago now runs from today to the day before the same date next year.
                    // A future start keeps both stored dates.
                    if (PolFrmDt < DateTime.Now)
                    {
                        PolFrmDt = DateTime.Now;
                        PolToDt = PolFrmDt.AddMonths(12).AddDays(-1);
                    }

                    //update Policy From Date

                    QuoteUpdateRequest objQuoteUpdate = new QuoteUpdateRequest();

                    // Type names which field the server updates. Only Type and Poluid are set on
                    // this request.
                    objQuoteUpdate.Type = "POL_FM_DT";

                    objQuoteUpdate.Poluid = Convert.ToString(pPoluid);

                    using (var response = await _httpClient.PostAsJsonAsync($"/Api/Policy/UpdateQuoteByType", objQuoteUpdate))
                    {
                        // The date alert and the navigation to payment happen only after the
                        // update succeeds. A failed update ends silently once the loading dialog
                        // closes.
                        if (response.IsSuccessStatusCode == true)
                        {
                            // The format "dd/M/yyyy" pads the day to two digits but not the month,
                            // so the fifth of March prints day 05 and month 3.
                            await Application.Current.MainPage.DisplayAlert("Warning", "Kindly note the Policy From Date as " + PolFrmDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture) + " and Policy to date as " + PolToDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture), "OK");
                           // The gateway address is the configured base URL followed directly by
                           // the policy id. "20" is the same code this class sends as the
                           // line-of-business code in its other requests.
                           await Application.Current.MainPage.Navigation.PushAsync(new OtherWebViewPage(Models.AppConstant.paymentGatewayurl + pPoluid.ToString(), "20"));
                        }
                    }
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Kindly accept the terms and Conditions to proceed", "OK");
                return;
            }
        }

        /// <summary>
        /// Asks the server to email the documents for pPoluid, using the contact details and user
        /// id held in Session.
        /// </summary>
        private async Task OnEmailPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading())
            {
                EmailPolicyRequest request = new EmailPolicyRequest();

                request.EmailId = Session.EmailAddress;
                request.MobNo = Session.MobileNo;
                request.MsgType = "E";
                request.Poluid = Convert.ToString(pPoluid);
                request.SmcUid = "2";
                request.UserID = Session.UserId;
                request.LobCode = "20";
                request.Language = Session.Language;

                using (var response = await _httpClient.PostAsJsonAsync($"/Api/Policy/SendPolicyEmail", request))
                {
                    // Only success produces a message. On a failed status the user gets no
                    // feedback.
                    if (response.IsSuccessStatusCode == true)
                    {
                        await Application.Current.MainPage.DisplayAlert("Success", "Your Policy documents has been successfully emailed to your registered email", "OK");
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }

        private async Task OnBenefits_ClickAsync()
        {
           
                using (UserDialogs.Instance.Loading())
                {
                   // The loading dialog covers only the OpenAsync call, which hands the document
                   // address to the system browser.
                   await Browser.OpenAsync("https://portal.example/Content/Documents/PleasureBoat_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
                }
           
        }

        /// <summary>
        /// Same load pattern as OnLoadAsync, except this endpoint returns the MobtPolicy itself
        /// rather than a wrapper.
        /// </summary>
        public async Task OnLoadAsyncPolicyCore(long id)
        {
            var response = await _httpClient.GetAsync($"/Api/Policy/FetchPolicyCore/{id}");
            try
            {
                if (response.IsSuccessStatusCode)
                {
                    MobtPolicy objPolicyDetails = await response.Content.ReadAsAsync<MobtPolicy>();

                    if (objPolicyDetails != null)
                    {
                        this.PolicyInfo = objPolicyDetails;

                    }
                }
            }
            finally
            {
                if (response != null)
                {
                    response.Dispose();
                }
            }
        }

        /// <summary>
        /// Shows the renew button when policy id appears in the current user's list of policies
        /// filtered by quote type "R" and code "20".
        /// </summary>
        public async Task PolicyDueforRenewal(long id)
        {
            try
            {
                IsBusy = true;
                var searchFilters = new List<SearchFilterItems>()
                   {
                    new SearchFilterItems() {  SearchKey = "pQuotetype", SearchValue = "R"},
                    new SearchFilterItems() {  SearchKey = "pUserId", SearchValue = Session.UserId},
                    new SearchFilterItems() {  SearchKey = "pLobCode", SearchValue = "20"}
                   };
                using (var response = await _httpClient.PostAsJsonAsync($"/Api/Policy/ListPolicy", searchFilters))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var policies = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);

                        // A missing id leaves btnRenewvisible as it was; this method never sets it
                        // to false.
                        if (policies.Data.Where(x => x.PolUid == id).ToList().FirstOrDefault() != null)
                        {
                            btnRenewvisible = true;

                        }
                       
                    }
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Requests a renewal of pPoluid. If the server returns a new policy, the method reloads
        /// everything for it and pushes a summary page bound to this same instance.
        /// </summary>
        private async Task OnRenew_ClickAsync()
        {
            using (UserDialogs.Instance.Loading())
            {
                RenewPolicyRequest objRenewPolicyRequest = new RenewPolicyRequest();
                RenewPolicyResponse objRenewPolicyResponse = new RenewPolicyResponse();

                objRenewPolicyRequest.pPolSysId = Convert.ToString(pPoluid);

                objRenewPolicyRequest.pSessionId = Session.ApiAuthToken;
                objRenewPolicyRequest.pLang = Session.Language;
                objRenewPolicyRequest.pUsrId = Session.UserId;
                objRenewPolicyRequest.pLobCode = "20";

                using (var response = await _httpClient.PostAsJsonAsync($"/Api/Policy/RenewPolicy", objRenewPolicyRequest))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        objRenewPolicyResponse = await response.Content.ReadAsAsync<RenewPolicyResponse>();

                        if (objRenewPolicyResponse.PropMobtPolicy != null)
                        {
                            // From here on every command acts on the renewed quote, not on the
                            // policy that was renewed.
                            pPoluid = objRenewPolicyResponse.PropMobtPolicy.PolUid;

                            // The type "Q" makes the pay button visible and hides the renew
                            // button. OnLoadAsync then refreshes PolicyInfo for the new id before
                            // the page is shown.
                            await FetchPolicyDetails(pPoluid, "Q");
                            await OnLoadAsync(pPoluid);
                            await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(this));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills QuoteSummary and QuoteSummaryDetails and sets the button flags according to
        /// pPoltype. The return value is null on every path, so callers read the properties
        /// instead.
        /// </summary>
        public async Task<List<QuoteSummaryResponse>?> FetchPolicyDetails(long id, string pPoltype)
        {
            try
            {
                pPoluid = id;
                // QuoteSummaryDetails is reset before the request, so a failure or an empty
                // response leaves it empty. QuoteSummary is not reset, so it keeps the previous
                // result when the request fails.
                QuoteSummaryDetails = new List<SummaryDetails>();
                QuoteSummaryRequest request = new QuoteSummaryRequest();
                request.Poluid = id;
                request.Language = Session.Language;
                request.PollobCode = "20";
                request.PolType = pPoltype;

                // "P" hides both buttons, "R" hides pay and shows renew, and any other type, such
                // as "Q", shows pay and hides renew.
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


                using (var response = await _httpClient.PostAsJsonAsync($"/Api/Policy/GePolicyDetails", request))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var objQuoteSummary = await response.Content.ReadAsAsync<List<QuoteSummaryResponse>>();
                        QuoteSummary = objQuoteSummary;
                        // Each pass overwrites QuoteSummaryDetails, so only the Summary of the
                        // last response item remains. With three items, the first two are
                        // discarded.
                        foreach (QuoteSummaryResponse sd in objQuoteSummary)
                        {
                            QuoteSummaryDetails = sd.Summary;
                        }
                    }
                    else
                    {
                        var errorResponse = response.StatusCode;
                        return null;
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
