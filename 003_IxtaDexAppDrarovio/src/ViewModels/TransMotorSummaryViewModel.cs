/*
 * Backs a motor-policy summary screen. It loads a policy, its vehicle, a summary breakdown and
 * button visibility from the policy API. It exposes commands for editing, referring, emailing,
 * renewing, opening a benefits document and paying. The policy id in pPoluid is the shared key:
 * the caller or FetchPolicyDetails sets it, the commands read it, and renewal replaces it with the
 * new policy's id. Payment depends on varagreeterms being set and on PolicyInfo and VehicleInfo
 * having been loaded first.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;

using System.Linq;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.App.Drarovio.Views.General;
using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class TransMotorSummaryViewModel : BaseViewModel
    {
        private MobtPolicy policyInfo;
        private MobtVehicle vehicleInfo;
        /// <summary>
        /// These setters only store the value and raise no change notification, so bound views see
        /// new policy or vehicle data only when they read the property again.
        /// </summary>
        public MobtVehicle VehicleInfo
        {
            get { return vehicleInfo; }
            set
            {
                vehicleInfo = value;
            }
        }
        public MobtPolicy PolicyInfo
        {
            get { return policyInfo; }
            set
            {
                policyInfo = value;
            }
        }


        /// <summary>
        /// OnPayment_ClickAsync refuses to continue while this is false and shows an error alert
        /// instead.
        /// </summary>
        public bool varagreeterms { get; set; }

        public ICommand CmdStepEdit { get; protected set; }
        public ICommand CmdStepRenew { get; protected set; }
        public ICommand CmdBenefits { get; protected set; }
        public ICommand CmdEmailPolicy { get; protected set; }
        public ICommand CmdProceedPay { get; protected set; }
        /// <summary>
        /// Id of the policy or quote that the edit, refer, email, renew and payment commands act
        /// on; FetchPolicyDetails and OnRenew_ClickAsync overwrite it.
        /// </summary>
        public long pPoluid { get; set; }
        /// <summary>
        /// True only when OnLoadBtnVisibilityAsync finds none of the pay, edit or refer buttons
        /// visible, or after a successful refer submission.
        /// </summary>
        public bool IsVisibleReferText { get; set; }
        public bool IsVisibleProceedtoPay { get; set; }
        public bool IsVisibleEdit { get; set; }
        public bool IsVisibleRefer { get; set; }
        /// <summary>
        /// btnvisible is false for policy types "P" and "R" and true otherwise; btnRenewvisible is
        /// true only for type "R" or when PolicyDueforRenewal finds the id in the renewal list.
        /// </summary>
        public bool btnvisible { get; set; }
        public bool btnRenewvisible { get; set; }
        public ICommand CmdReferSubmit { get; set; }
        public System.Collections.Generic.List<QuoteSummaryResponse> QuoteSummary { get; set; }

        public System.Collections.Generic.List<SummaryDetails> QuoteSummaryDetails { get; set; }

        public double PolNetPremium { get; set; }

        public TransMotorSummaryViewModel()
        {
            // Starts with an empty policy so PolicyInfo is non-null before any load completes.
            policyInfo = new MobtPolicy();
            CmdReferSubmit = new Command(async () => await OnReferSubmit_ClickAsync());
            CmdStepEdit = new Command(async () => await OnEdit_ClickAsync());
            CmdProceedPay = new Command(async () => await OnPayment_ClickAsync());
            CmdStepRenew = new Command(async () => await OnRenew_ClickAsync());
            CmdBenefits = new Command(async () => await OnBenefits_ClickAsync());
            CmdEmailPolicy = new Command(async () => await OnEmailPolicy_ClickAsync());
            // All action buttons start hidden until OnLoadBtnVisibilityAsync reports what the
            // server allows.
            IsVisibleProceedtoPay = false;
            IsVisibleEdit = false;
            IsVisibleRefer = false;
            IsVisibleReferText = false;
        }

        /// <summary>
        /// Fetches policy and vehicle in one call; on a failed status or a null body the previous
        /// values remain.
        /// </summary>
        public async Task OnLoadAsync(long id)
        {
            using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicy/{0}", id)))
            {
                if (response.IsSuccessStatusCode)
                {
                    FetchPolicyResponse p = await response.Content.ReadAsAsync<FetchPolicyResponse>();
                    if (p != null)
                    {
                        PolicyInfo = p.PropMobtPolicy;
                        VehicleInfo = p.PropMobtVehicle;
                        // Net premium is the foreign-currency net premium minus the surplus; for
                        // example, 1200 minus 200 gives 1000. Only this property raises a change
                        // notification here.
                        PolNetPremium = p.PropMobtPolicy.PolNetFcPrem - p.PropMobtPolicy.Polsurplus;
                        OnPropertyChanged(nameof(PolNetPremium));
                    }
                }
            }
        }

        /// <summary>
        /// Reloads only the policy record, leaving VehicleInfo and PolNetPremium untouched.
        /// </summary>
        public async Task OnLoadAsyncPolicyCore(long id)
        {
            using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicyCore/{0}", id)))
            {
                if (response.IsSuccessStatusCode)
                {
                    MobtPolicy p = await response.Content.ReadAsAsync<MobtPolicy>();
                    if (p != null)
                    {
                        PolicyInfo = p;
                    }
                }
            }
        }

        public async Task OnLoadBtnVisibilityAsync(long id)
        {
            using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/SetSummaryPageBtnVisibility/{0}", id)))
            {
                if (response.IsSuccessStatusCode)
                {
                    SummaryPageBtnVisibilityResponse p = await response.Content.ReadAsAsync<SummaryPageBtnVisibilityResponse>();
                    if (p != null)
                    {
                        IsVisibleProceedtoPay = p.IsVisiblePaymentBtn;
                        IsVisibleEdit = p.IsVisibleEditBtn;
                        IsVisibleRefer = p.IsVisibleSubmitBtn;

                        // The text shows only when all three buttons are hidden; if pay, edit or
                        // refer is visible, even just one of them, the text is hidden.
                        if (IsVisibleProceedtoPay == false && IsVisibleEdit == false && IsVisibleRefer == false)
                        {
                            IsVisibleReferText = true;
                        }
                        else
                        {
                            IsVisibleReferText = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the policy fresh by pPoluid rather than reusing PolicyInfo, so the edit form
        /// starts from server data.
        /// </summary>
        async Task OnEdit_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicy/{0}", pPoluid)))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        FetchPolicyResponse p = await response.Content.ReadAsAsync<FetchPolicyResponse>();
                        if (p != null)
                        {
                            TransMotorViewModel t = new TransMotorViewModel(p.PropMobtPolicy, p.PropMobtVehicle);
                            // Body type code "030" flags the new view model as a bike policy; any
                            // other value flags it "N".
                            if(p.PropMobtVehicle.VehBodyType== "030")
                            {
                                t.isBikePolicy = "Y";
                            }
                            else
                            {
                                t.isBikePolicy = "N";
                            }

                            // Puts the motor form into edit mode for the existing quote.
                            t.EditmodeYn = "Y";

                            await Application.Current.MainPage
                                    .Navigation.PushAsync(new MotorPage(t));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a REFER update for the current quote. On success the edit and refer buttons are
        /// hidden and the waiting text is shown, while pay visibility is left as it was. A failed
        /// request shows nothing.
        /// </summary>
        async Task OnReferSubmit_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                QuoteUpdateRequest param = new QuoteUpdateRequest();
                param.Type = "REFER";
                param.Poluid = Convert.ToString(pPoluid);
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/UpdateQuoteByType", param))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert("Success", "Thank You.Approval Request succesfully submitted for Verification.You will receive confirmation message to make payment,Please wait", "OK");

                        IsVisibleEdit = false;
                        IsVisibleRefer = false;
                        IsVisibleReferText = true;
                        OnPropertyChanged(nameof(IsVisibleReferText));
                        OnPropertyChanged(nameof(IsVisibleEdit));
                        OnPropertyChanged(nameof(IsVisibleRefer));

                    }
                }

            }

        }

        async Task OnEmailPolicy_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                // Contact details, user and language come from the logged-in session; MsgType,
                // SmcUid and LobCode are sent as fixed values.
                EmailPolicyRequest param = new EmailPolicyRequest();
                param.EmailId = Session.EmailAddress;
                param.MobNo = Session.MobileNo;
                param.MsgType = "E";
                param.Poluid = Convert.ToString(pPoluid);
                param.SmcUid = "2";
                param.UserID = Session.UserId;
                param.LobCode = "10";
                param.Language= Session.Language;
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/SendPolicyEmail",param))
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
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                // Opens a fixed document in the browser the platform prefers; the loading dialog
                // closes once the launch call returns.
                await Browser.OpenAsync("https://portal.insurer.example/Content/Documents/Motor_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);

            }
        }

        private async Task OnRenew_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                RenewPolicyRequest param = new RenewPolicyRequest();
                RenewPolicyResponse result = new RenewPolicyResponse();
                // The session's API token is sent as the session id, together with the current
                // policy id.
                param.pPolSysId = Convert.ToString(pPoluid);
                param.pSessionId = Session.ApiAuthToken;
                param.pLang = Session.Language;
                param.pUsrId = Session.UserId;
                param.pLobCode = "10";
                using (var resp = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", param))
                {
                    if (resp.IsSuccessStatusCode)
                    {
                        result = await resp.Content.ReadAsAsync<RenewPolicyResponse>();
                        // A response without a policy leaves pPoluid unchanged and no navigation
                        // happens.
                        if (result.PropMobtPolicy != null)
                        {
                            // From here the renewed policy's id replaces the old one, so later
                            // commands act on the renewal.
                            pPoluid = result.PropMobtPolicy.PolUid;
                            // Each load runs on the thread pool and is waited on, so the summary,
                            // the policy data and the button flags are filled in this order before
                            // the page is pushed. Type "Q" sets btnvisible true and
                            // btnRenewvisible false.
                            Task.Run(async () => await FetchPolicyDetails(pPoluid, "Q")).Wait();
                            Task.Run(async () => await OnLoadAsync(this.pPoluid)).Wait();
                            Task.Run(async () => await OnLoadBtnVisibilityAsync(this.pPoluid)).Wait();
                            // The pushed page reuses this same view model instance rather than a
                            // new one.
                            await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(this));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the id, resets QuoteSummaryDetails to an empty list and sets both button flags
        /// from the type before calling the API, so those flags change even if the request fails.
        /// </summary>
        public async Task<System.Collections.Generic.List<QuoteSummaryResponse>> FetchPolicyDetails(long id, string pPoltype)
        {
            try
            {
                pPoluid = id;
                QuoteSummaryDetails = new System.Collections.Generic.List<SummaryDetails>();
                QuoteSummaryRequest req = new QuoteSummaryRequest();
                req.Poluid = id;
                req.Language = Session.Language;
                req.PollobCode = "10";
                req.PolType = pPoltype;
                if (pPoltype == "P" || pPoltype == "R")
                {
                    btnvisible = false;
                }
                else
                { btnvisible = true; }

                if (pPoltype == "R")
                { btnRenewvisible = true; }
                else { btnRenewvisible = false; }

                // Results land in QuoteSummary and QuoteSummaryDetails for the page to bind. Any
                // exception is caught below, and the flags already set stay in place.
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/GePolicyDetails", req))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        QuoteSummary = await response.Content.ReadAsAsync<System.Collections.Generic.List<QuoteSummaryResponse>>();
                        // Each item overwrites QuoteSummaryDetails, so with three responses only
                        // the third item's Summary remains. An empty response leaves the empty
                        // details list created above.
                        foreach (var item in QuoteSummary)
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

        private async Task OnPayment_ClickAsync()
        {
            if (varagreeterms == true)
            {
                using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
                {
                    // For renewals a plate number is required before payment; a null or empty
                    // plate stops the flow with an alert.
                    if (PolicyInfo.PolRenewYn == "R")
                    {
                        if (String.IsNullOrEmpty(VehicleInfo.VehPlateNo))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", "Plate number is mandatory.Kindly edit quote and enter plate number to proceed", "OK");
                            return;
                        }
                    }
                    DateTime PolFrmDt = Convert.ToDateTime(policyInfo.PolFmDt);
                    DateTime PolToDt = Convert.ToDateTime(policyInfo.PolToDt);

                    // A start date already in the past is moved to now, and the end becomes twelve
                    // months later minus one day: a one-year span ending the day before the
                    // anniversary of the new start. A future start keeps both stored dates.
                    if (PolFrmDt < DateTime.Now)
                    {

                        PolFrmDt = DateTime.Now;
                        PolToDt = PolFrmDt.AddMonths(12).AddDays(-1);
                    }

                    // The update sends only the type and the id; the dates shown in the alert
                    // below are worked out here on the client.
                    QuoteUpdateRequest param = new QuoteUpdateRequest();
                    param.Type = "POL_FM_DT";
                    param.Poluid = Convert.ToString(pPoluid);
                    using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/UpdateQuoteByType", param))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            // The format "dd/M/yyyy" with the invariant culture prints a two-digit
                            // day and a month without a leading zero.
                            await Application.Current.MainPage.DisplayAlert("Warning", "Kindly note the Policy From Date as " + PolFrmDt.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " and Policy to date as " + PolToDt.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture), "OK");
                            // The payment page address is the gateway base followed by the policy
                            // id.
                            await Application.Current.MainPage.Navigation.PushAsync(new OtherWebViewPage(Models.AppConstant.paymentGatewayurl + pPoluid.ToString(), "10"));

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
        /// Makes the renew button visible when the id appears in the user's renewal list; it never
        /// sets the flag back to false.
        /// </summary>
        public async Task PolicyDueforRenewal(long id)
        {
            try
            {
                IsBusy = true;

                // The filters ask for quotes of type "R" for the session user, with the same
                // LobCode used elsewhere in this class.
                var param = new System.Collections.Generic.List<IxtaDex.Shared.Models.SearchFilterItems>()
                {
                    new IxtaDex.Shared.Models.SearchFilterItems{SearchKey = "pQuotetype", SearchValue = "R"},
                    new IxtaDex.Shared.Models.SearchFilterItems{SearchKey = "pUserId", SearchValue = Session.UserId},
                    new IxtaDex.Shared.Models.SearchFilterItems{SearchKey = "pLobCode", SearchValue = "10"}
                };

                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", param))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var res = await JsonHelper.ConvertToObjectAsync<ApiResponse<System.Collections.Generic.List<MobtPolicyListItem>>>(response);
                        // Searches the returned items for a matching PolUid, and the first match
                        // is enough to show the button.
                        MobtPolicyListItem renewalItem = res.Data.Where(x => x.PolUid == id).ToList().FirstOrDefault();
                        if (renewalItem != null)
                        {
                            btnRenewvisible = true;
                        }

                    }
                    // IsBusy is cleared whether or not the status code indicated success.
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
