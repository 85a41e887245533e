/*
 * Backs a home-policy summary screen: it loads policy data from HTTP endpoints on the shared
 * _httpClient and exposes commands to edit, renew, email the policy, open a benefits document and
 * go to payment. FetchPolicyDetails sets pPoluid and the button-visibility flags and fills
 * QuoteSummary and QuoteSummaryDetails, while OnLoadAsync or OnLoadAsyncPolicyCore fill
 * PolicyInfo. Every command reads pPoluid, so a caller must load a policy before the commands run.
 * Payment also reads the dates in policyInfo, so PolicyInfo needs loading first. Renewal chains
 * several of these steps and then pushes a summary page that reuses this same instance.
 */
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Collections.Generic;
using Acr.UserDialogs;
using System.Linq;

namespace IxtaDex.App.Drarovio.ViewModels
{
 public class TransHomeSummaryViewModel : BaseViewModel
  {
    #region Properties
    /// <summary>
    /// Agreement flag bound from the view; OnPayment_ClickAsync goes no further than an error alert
    /// while it is false.
    /// </summary>
    public bool varagreeterms { get; set; }

    public System.Windows.Input.ICommand CmdProceedPay { get; protected set; }
    /// <summary>
    /// Policy uid sent by every command; FetchPolicyDetails sets it, and a successful renewal
    /// replaces it with the new policy's uid.
    /// </summary>
    public long pPoluid { get; set; }

    public System.Windows.Input.ICommand CmdStepEdit { get; protected set; }
    public List<QuoteSummaryResponse> QuoteSummary { get; set; }
    public string pIsRenew { get; set; }
    /// <summary>
    /// Both visibility flags are set from the policy type in FetchPolicyDetails;
    /// PolicyDueforRenewal can also switch btnRenewvisible on.
    /// </summary>
    public bool btnRenewvisible { get; set; }
    public bool btnvisible { get; set; }
    public System.Windows.Input.ICommand CmdStepRenew { get; protected set; }
    public System.Windows.Input.ICommand CmdBenefits { get; protected set; }

    public System.Windows.Input.ICommand CmdEmailPolicy { get; protected set; }
    /// <summary>
    /// Ends up holding the Summary of the last item in the most recent details response.
    /// </summary>
    public List<SummaryDetails> QuoteSummaryDetails { get; set; }
    MobtPolicy policyInfo;
    public MobtPolicy PolicyInfo
    {
      get => policyInfo;
      set
      {
        policyInfo = value;
       }
    }
    #endregion
    public TransHomeSummaryViewModel()
    {

      // Each command wraps its async handler in a lambda; policyInfo starts as an empty MobtPolicy
      // so payment has an object to read dates from before any load.
      CmdStepEdit = new Command(async () => await OnEdit_ClickAsync());
      CmdProceedPay = new Command(async () => await OnPayment_ClickAsync());
      CmdStepRenew = new Command(async () => await OnRenew_ClickAsync());
      CmdBenefits = new Command(async () => await OnBenefits_ClickAsync());
      CmdEmailPolicy = new Command(async () => await OnEmailPolicy_ClickAsync());

      policyInfo = new MobtPolicy();
    }
    private async Task OnEmailPolicy_ClickAsync()
    {
      // The loading mask is disposed at the end of the using block, so it stays up across the HTTP
      // call and the success alert.
      using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
      {
        EmailPolicyRequest req = new EmailPolicyRequest();
        req.EmailId = Session.EmailAddress;
        req.MobNo = Session.MobileNo;
        req.MsgType = "E";
        req.Poluid = Convert.ToString(this.pPoluid);
        req.SmcUid = "2";
        req.UserID = Session.UserId;
        req.LobCode = "30";
        req.Language = Session.Language;
        using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/SendPolicyEmail", req))
        {
          // Only a success status shows the alert; any other status closes the mask with no
          // message.
          if (response.IsSuccessStatusCode)
          {
            await Application.Current.MainPage.DisplayAlert("Success", "Your Policy documents has been successfully emailed to your registered email", "OK");

          }
        }
      }
    }
    private async Task OnRenew_ClickAsync()
    {
      using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
      {
        RenewPolicyRequest req = new RenewPolicyRequest();
        RenewPolicyResponse res = new RenewPolicyResponse();
        req.pPolSysId = Convert.ToString(this.pPoluid);
        req.pSessionId = Session.ApiAuthToken;
        req.pLang = Session.Language;
        req.pUsrId = Session.UserId;
        req.pLobCode = "30";
        using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", req))
        {
          if (response.IsSuccessStatusCode)
          {
            res = await response.Content.ReadAsAsync<RenewPolicyResponse>();
            // A non-null renewed policy supplies the new uid; fetching details with type "Q" shows
            // the edit and pay buttons and hides renew, OnLoadAsync refreshes PolicyInfo, and the
            // pushed page receives this instance, so it shows the refreshed state.
            if (res.PropMobtPolicy != null)
            {
              pPoluid=res.PropMobtPolicy.PolUid;
              await FetchPolicyDetails(pPoluid, "Q");
              await OnLoadAsync(pPoluid);
              await Application.Current.MainPage.Navigation.PushAsync(new HomeSummaryPage(this));
            }
          }
        }
      }
    }

    private async Task OnEdit_ClickAsync()
    {
      using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
      {
        // Fetches the full policy again rather than reusing PolicyInfo, then builds a fresh
        // TransHomeViewModel in edit mode from it.
        using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicy/{0}", pPoluid)))
        {
          if (response.IsSuccessStatusCode)
          {
            FetchPolicyResponse objFetchPolicyDetails = await response.Content.ReadAsAsync<FetchPolicyResponse>();

            var homeModel = new TransHomeViewModel();
            homeModel.EditmodeYn = "Y";
            homeModel.PolicyInfo = objFetchPolicyDetails.PropMobtPolicy;
            // FirstOrDefault yields null when no list entry's Code matches the stored policy code,
            // leaving that selection empty.
            homeModel.SelectedBuildingType = homeModel.LstBuildingType.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolBuilddingType);
            homeModel.SelectedContents = homeModel.LstContents.FirstOrDefault(c => c.Code == objFetchPolicyDetails.PropMobtPolicy.PolMaterialsContents);
            // Only the exact string "Y" gives true; anything else, including null, gives false.
            homeModel.SelectedJewlryCvrYN = (objFetchPolicyDetails.PropMobtPolicy.PolJewlerryCoverYn == "Y") ? true : false;


            await Application.Current.MainPage.Navigation.PushAsync(new HomePage(homeModel));

          }
          else
          {
            var error = response.StatusCode;
          }
        }
      }
    }
    private async Task OnBenefits_ClickAsync()
    {
      using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
      {
        // The mask closes as soon as OpenAsync returns, not when the browser is closed.
        await Browser.OpenAsync("https://portal.insurer.example/Content/Documents/Home_Insurance_Benefits.pdf", BrowserLaunchMode.SystemPreferred);
      }
      
    }
    /// <summary>
    /// PolicyInfo is replaced only on a success status with a non-null body; otherwise it keeps its
    /// previous value.
    /// </summary>
    public async Task OnLoadAsyncPolicyCore(long id)
    {
      using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicyCore/{0}", id)))
      {
        if (response.IsSuccessStatusCode)
        {
          var responseobj = await response.Content.ReadAsAsync<MobtPolicy>();
          if (responseobj != null)
          {
            PolicyInfo = responseobj;
          }
        }
      }
    }
    public async Task<List<QuoteSummaryResponse>> FetchPolicyDetails(long id, string pPoltype)
    {
      try
      {
        pPoluid = id;
        QuoteSummaryDetails = new List<SummaryDetails>();

        QuoteSummaryRequest req = new QuoteSummaryRequest();
        req.Poluid = id;
        req.Language = Session.Language;
        req.PollobCode = "30";
        req.PolType = pPoltype;
        // Worked cases: "P" gives btnvisible false and btnRenewvisible false; "R" gives false and
        // true; "Q" or any other value gives true and false.
        if ((pPoltype == "P") || (pPoltype == "R"))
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
        // QuoteSummaryDetails was reset to an empty list above, so a failed request leaves it
        // empty rather than holding an earlier policy's details.
        using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/GePolicyDetails", req))
        {
          if (response.IsSuccessStatusCode)
          {
            List<QuoteSummaryResponse> objFetchPolicyDetails = await response.Content.ReadAsAsync<List<QuoteSummaryResponse>>();
            QuoteSummary = objFetchPolicyDetails;
            // Each pass overwrites the details, so for items A then B the result is B.Summary; an
            // empty response keeps the empty list.
            foreach (QuoteSummaryResponse objM in objFetchPolicyDetails)
            {
              QuoteSummaryDetails = objM.Summary;

            }

          }
          else
          {
            var error = response.StatusCode;
          }
        }
      }
      catch (Exception ex)
      {
      }
      return null;


    }
    /// <summary>
    /// Same pattern as OnLoadAsyncPolicyCore, but it unwraps PropMobtPolicy from the full fetch
    /// response; renewal calls it after the uid changes.
    /// </summary>
    public async Task OnLoadAsync(long id)
    {
      using (var response = await _httpClient.GetAsync(string.Format("/Api/Policy/FetchPolicy/{0}", id)))
      {
        if (response.IsSuccessStatusCode)
        {
          var responseobj = await response.Content.ReadAsAsync<FetchPolicyResponse>();
          if (responseobj != null)
          {
            PolicyInfo = responseobj.PropMobtPolicy;
          }
        }
      }
    }
    #region Policy Details
    public async Task PolicyDueforRenewal(long id)
    {
      try
      {
        IsBusy = true;
        // Filters ask the list endpoint for renewal-type policies of the current user in the same
        // line-of-business code the other requests send.
        var vQuery = new List<SearchFilterItems>
        {
          new SearchFilterItems() { SearchKey="pQuotetype", SearchValue="R"},
          new SearchFilterItems() { SearchKey="pUserId", SearchValue=Session.UserId},
          new SearchFilterItems() { SearchKey="pLobCode", SearchValue="30"}
        };
        using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", vQuery))
        {
          if (response.IsSuccessStatusCode)
          {
            var responseobj = await JsonHelper.ConvertToObjectAsync<Shared.Models.ApiResponse<List<MobtPolicyListItem>>>(response);

            // Acts as an existence check: if any returned item has PolUid equal to id, renew
            // becomes visible. Nothing here sets it back to false, so an earlier true stays.
            if (responseobj.Data.Where(x => x.PolUid == id).ToList().FirstOrDefault() != null)
            {
              this.btnRenewvisible = true;

            }
          }
          // Reset inside the using block, so it runs whatever status came back.
          IsBusy = false;
        }

      }
      catch (Exception ex)
      {
      }
    }

    #endregion

    private async Task OnPayment_ClickAsync()
    {
      if (varagreeterms == true)
      {
        using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.None))
        {
          DateTime PolFrmDt = Convert.ToDateTime(policyInfo.PolFmDt);
          DateTime PolToDt = Convert.ToDateTime(policyInfo.PolToDt);
          // A start date already in the past is moved to now and the end becomes twelve months
          // later minus one day; for example, starting on the 10th of a month gives an end on the
          // 9th of that month a year later. These dates feed the alert text below.
          if(PolFrmDt < DateTime.Now)
          {
            PolFrmDt = DateTime.Now;
            PolToDt = PolFrmDt.AddMonths(12).AddDays(-1);
          }
          QuoteUpdateRequest req = new QuoteUpdateRequest();
          req.Type = "POL_FM_DT";
          req.Poluid =Convert.ToString(this.pPoluid);
          using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/UpdateQuoteByType", req))
          {
            if (response.IsSuccessStatusCode)
            {
              // The format pattern prints the day with two digits and the month without a leading
              // zero, so day 5 of March shows as 05/3 followed by the four-digit year.
              await Application.Current.MainPage.DisplayAlert("Warning", "Kindly note the Policy From Date as " + PolFrmDt.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture) + " and Policy to date as " + PolToDt.ToString("dd/M/yyyy", System.Globalization.CultureInfo.InvariantCulture), "OK");
              // The payment page address is AppConstant.paymentGatewayurl with the policy uid
              // appended.
              await Application.Current.MainPage.Navigation.PushAsync(new Views.General.OtherWebViewPage(Models.AppConstant.paymentGatewayurl + pPoluid.ToString(), "30"));

            }


          }
        }
      }
      else
      {
        await Application.Current.MainPage.DisplayAlert("Error", "Kindly accept the terms and Conditions to proceed", "OK");
      }
    }
  }
}
