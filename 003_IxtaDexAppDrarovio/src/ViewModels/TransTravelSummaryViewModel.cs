/*
 * Backs a policy summary screen: it loads a policy or quote by uid from the policy API, keeps it
 * in PolicyInfo, QuoteSummary and QuoteSummaryDetails, and runs the edit, renew, pay, email and
 * benefits commands against it. FetchPolicyDetails stores the uid in pPoluid and sets the button
 * flags from the policy type, and OnLoadAsync or OnLoadAsyncPolicyCore fills PolicyInfo. The
 * commands then read the uid and PolicyInfo that those loads left behind. Renewal swaps in a new
 * quote uid, reloads through the same two methods and pushes a fresh summary page bound to this
 * same instance.
 */
using Acr.UserDialogs;
using IxtaDex.App.InheritedEntity;
using IxtaDex.App.Drarovio.Views.General;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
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
    public class TransTravelSummaryViewModel : BaseViewModel
    {
        public ICommand CmdStepEdit
        {
            get; protected set;
        }
        public ICommand CmdProceedPay
        {
            get; protected set;
        }
        /// <summary>
        /// Payment goes ahead only while this is true; otherwise OnPayment_ClickAsync shows an
        /// error and sends nothing.
        /// </summary>
        public bool varagreeterms { get; set; } 

        private MobtPolicy policyInfo;
        /// <summary>
        /// Uid of the policy or quote on screen, used by the edit, renew and pay requests;
        /// FetchPolicyDetails and a successful renewal both overwrite it.
        /// </summary>
        public long pPoluid { get; set; }
        public List<QuoteSummaryResponse> QuoteSummary { get; set; }
        public List<SummaryDetails> QuoteSummaryDetails { get; set; }

        public MobtPolicy PolicyInfo { get => policyInfo; set => policyInfo = value; }
        public ICommand CmdBenefits { get; protected set; }
        public ICommand CmdEmailPolicy { get; protected set; }
        public ICommand CmdStepRenew { get; protected set; }
        public string pIsRenew { get; set; }
        /// <summary>
        /// Shows the edit and pay buttons; false for types "P" and "R", true for any other type.
        /// </summary>
        public bool btnvisible { get; set; }
        /// <summary>
        /// Shows the renew button; true only for type "R".
        /// </summary>
        public bool btnRenewvisible { get; set; }
        /// <summary>
        /// Each command wraps one async handler, and policyInfo starts as an empty object so that
        /// bindings and the pay handler have something to read before any load finishes.
        /// </summary>
        public TransTravelSummaryViewModel()
        {
            CmdStepEdit = new Command(async () => await OnEdit_ClickAsync());
            CmdProceedPay = new Command(async () => await OnPayment_ClickAsync());
            CmdBenefits = new Command(async () => await OnBenefits_ClickAsync());
            CmdEmailPolicy = new Command(async () => await OnEmailPolicy_ClickAsync());
            CmdStepRenew = new Command(async () => await OnRenew_ClickAsync());
            policyInfo = new MobtPolicy();
        }

        /// <summary>
        /// Fills PolicyInfo from the core endpoint, which returns a bare policy. On a failed status
        /// or a null body the previous PolicyInfo stays in place.
        /// </summary>
        public async Task OnLoadAsyncPolicyCore(long id)
        {

            using (var httpResponseMessage = await _httpClient.GetAsync($"/Api/Policy/FetchPolicyCore/{id}"))
            {
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var response = await httpResponseMessage.Content.ReadAsAsync<MobtPolicy>();
                    if (response != null)
                    {
                        this.PolicyInfo = response;
                    }
                }

            }
        }
        /// <summary>
        /// Loads the full policy with its passengers and opens the travel entry page in edit mode,
        /// prefilled from that data. Nothing happens on a failed status.
        /// </summary>
        private async Task OnEdit_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                using (var httpResponseMessage = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{pPoluid}"))
                {
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {

                        var objFetchPolicyDetails = await httpResponseMessage.Content.ReadAsAsync<FetchPolicyResponse>();
                        // The new view model's lookup lists turn stored codes back into selected
                        // items. FirstOrDefault leaves a selection null when no code matches.
                        var objStepViewModel = new TransTravelViewModel();
                        var objPassengerDetails = objFetchPolicyDetails.PropMobtPassenger.Select(passenger => new PassengerEntity
                        {
                            PasName = passenger.PasName,
                            PasGender = passenger.PasGender,
                            PasNationality = passenger.PasNationality,
                            PasPassportNo = passenger.PasPassportNo,
                            PasQid = passenger.PasQid,
                            PasRelationship = passenger.PasRelationship,
                            PasSrl = passenger.PasSrl,
                            SelectedRelation = objStepViewModel.LstRelationship.FirstOrDefault(c => c.Code == passenger.PasRelationship),
                            SelectedNationality = objStepViewModel.LstNationality.FirstOrDefault(c => c.Code == passenger.PasNationality),
                            LstNationality = objStepViewModel.LstNationality,
                            LstRelationShip = objStepViewModel.LstRelationship,
                            PasDob = passenger.PassRiskDt != null ? Convert.ToDateTime(passenger.PassRiskDt) : DateTime.Now.AddYears(-18),
                        });
                        objStepViewModel.PassengerSummary = objPassengerDetails.ToList();
                        // "Y" marks the travel page as editing an existing policy rather than
                        // starting a new one.
                        objStepViewModel.EditmodeYn = "Y";
                        objStepViewModel.PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;
                        objStepViewModel.SelTrvZone = objStepViewModel.LstTrvZone.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolTravelZone);
                        objStepViewModel.SelectedDestination = objStepViewModel.LstDestination.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolDestinations);
                        objStepViewModel.SelectedPolPeriod = objStepViewModel.LstPolPeriod.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolicyPeriodTrvl);
                        await App.Current.MainPage.Navigation.PushAsync(new TravelPage(objStepViewModel));

                    }

                }
            }
        }
        /// <summary>
        /// Renews the policy into a new quote and shows that quote's summary with this view model.
        /// </summary>
        private async Task OnRenew_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                // The request takes its session token, language and user id from Session. Its line
                // code "40" is the same one passed to the summary request and the payment page.
                RenewPolicyRequest req = new RenewPolicyRequest();
                req.pPolSysId = Convert.ToString(pPoluid);
                req.pSessionId = Session.ApiAuthToken;
                req.pLang = Session.Language;
                req.pUsrId = Session.UserId;
                req.pLobCode = "40";
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", req))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var res = await response.Content.ReadAsAsync<RenewPolicyResponse>();
                        if (res.PropMobtPolicy != null)
                        {
                            // The new quote's uid replaces pPoluid; it loads as a quote, so edit
                            // and pay show.
                            pPoluid = res.PropMobtPolicy.PolUid;
                            // Loading the new uid as type "Q" sets btnvisible true and
                            // btnRenewvisible false. The following OnLoadAsync call then replaces
                            // PolicyInfo with the renewed quote.
                            Task.Run(async () => await FetchPolicyDetails(pPoluid, "Q")).Wait();
                            Task.Run(async () => await OnLoadAsync(pPoluid)).Wait();
                            // The new page is bound to this same instance, so it shows the state
                            // just loaded.
                            await Application.Current.MainPage.Navigation.PushAsync(new TravelSummaryPage(this));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fills PolicyInfo from the policy part of the full fetch. On a failed status or a null
        /// body the old value stays.
        /// </summary>
        public async Task OnLoadAsync(long id)
        {

            using (var httpResponseMessage = await _httpClient.GetAsync($"/Api/Policy/FetchPolicy/{id}"))
            {
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    var response = await httpResponseMessage.Content.ReadAsAsync<FetchPolicyResponse>();
                    if (response != null)
                    {
                        this.PolicyInfo = response.PropMobtPolicy;
                    }
                }

            }
        }

        /// <summary>
        /// Before payment, the displayed period is moved forward if it has already started. The
        /// update request itself carries only the type and uid.
        /// </summary>
        private async Task OnPayment_ClickAsync()
        {
            if (varagreeterms == true)
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    // A null date string converts to DateTime.MinValue, so a missing start date
                    // counts as already past.
                    DateTime PolFrmDt = Convert.ToDateTime(policyInfo.PolFmDt);
                    DateTime PolToDt = Convert.ToDateTime(policyInfo.PolToDt);
                    if (PolFrmDt < DateTime.Now)
                    {
                        PolFrmDt = DateTime.Now;
                        // The end date is the new start plus the period in days, minus one. For
                        // example, a start of 5 June with period "7" gives 5 June to 11 June.
                        // int.Parse throws if the period is not a whole number.
                        PolToDt = PolFrmDt.AddDays(int.Parse(PolicyInfo.PolicyPeriodTrvl)).AddDays(-1);
                    }
                    QuoteUpdateRequest objreq = new QuoteUpdateRequest();
                    objreq.Type = "TRVL_FM_DT";
                    objreq.Poluid = Convert.ToString(pPoluid);
                    using (var httpResponseMessage = await _httpClient.PostAsJsonAsync($"/Api/Policy/UpdateQuoteByType", objreq))
                    {
                        if (httpResponseMessage.IsSuccessStatusCode)
                        {

                            await App.Current.MainPage.DisplayAlert("Warning", "Kindly note the Policy From Date as " + PolFrmDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture) + " and Policy to date as " + PolToDt.ToString("dd/M/yyyy", CultureInfo.InvariantCulture), "OK");
                            // The payment page gets the gateway base address with the uid
                            // appended, the line code and the uid. It opens only after the warning
                            // alert is dismissed, and only if the update succeeded.
                            await App.Current.MainPage.Navigation.PushAsync(new OtherWebViewPage(Models.AppConstant.paymentGatewayurl + pPoluid, "40", pPoluid));
                        }

                    }
                }
            }
            else
            {
                await App.Current.MainPage.DisplayAlert("Error", "Kindly accept the terms and Conditions to proceed", "OK");
            }
        }

        /// <summary>
        /// Resets QuoteSummaryDetails, sets the button flags from pPoltype and posts a summary
        /// request for the uid. The results are stored in QuoteSummary and QuoteSummaryDetails.
        /// </summary>
        public async Task<List<QuoteSummaryResponse>> FetchPolicyDetails(long id, string pPoltype)
        {

            try
            {
                // The uid is stored before the request, so pPoluid changes even if the request
                // fails.
                pPoluid = id;
                QuoteSummaryDetails = new List<SummaryDetails>();
                QuoteSummaryRequest req = new QuoteSummaryRequest();
                req.Poluid = id;
                req.Language = Session.Language;
                req.PollobCode = "40";
                // The request always asks with PolType "P", whatever pPoltype is; pPoltype only
                // affects the button flags.
                req.PolType = "P";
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
                using (var httpResponseMessage = await _httpClient.PostAsJsonAsync($"/Api/Policy/GePolicyDetails", req))
                {
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {

                        var response = await httpResponseMessage.Content.ReadAsAsync<List<QuoteSummaryResponse>>();
                        QuoteSummary = response;
                        // Each pass overwrites QuoteSummaryDetails, so it ends up holding the
                        // Summary of the last response item. An empty response leaves the empty
                        // list set above.
                        foreach (var item in response)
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
        /// <summary>
        /// PolRiskDescription is opened as a link in the system browser. When it is null or empty,
        /// the loading mask appears briefly and nothing opens.
        /// </summary>
        private async Task OnEmailPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                if (!string.IsNullOrEmpty(PolicyInfo.PolRiskDescription))
                {
                    await Xamarin.Essentials.Browser.OpenAsync(this.PolicyInfo.PolRiskDescription, Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
                }
            }
        }
        /// <summary>
        /// Opens a fixed benefits document in the system browser, under a loading mask that lasts
        /// until the launch call returns.
        /// </summary>
        private async Task OnBenefits_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                await Xamarin.Essentials.Browser.OpenAsync("https://portal.example/Content/Documents/Travel_Insurance_Benefits.pdf", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
        }
    }
}
