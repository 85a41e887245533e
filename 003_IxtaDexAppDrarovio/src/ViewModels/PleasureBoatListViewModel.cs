/*
 * Loads the user's pleasure boat quotes, policies and renewals and opens a summary for the one
 * picked. GetPolList posts the caller's filters and keeps the returned items in
 * LstPolicyListItems. The two commands take a tapped list item and pass its PolUid to
 * FetchPolicyDetails or OnRenew_ClickAsync. Each of those fills a new
 * PleasureBoatSummaryViewModel, blocks until its loads finish, and then pushes the matching
 * summary page onto the main page's navigation. Set pQuoteType before a view, because it decides
 * which summary opens.
 */
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// Quote, policy and renewal list of the pleasure boat line ("20").
    /// </summary>
    public class PleasureBoatListViewModel : BaseViewModel
    {
        public ICommand CmdViewPol { get; protected set; }
        public ICommand CmdViewRenew { get; protected set; }
        /// <summary>
        /// FetchPolicyDetails reads this. "Q" loads the item as a quote and opens the quote
        /// summary. Any other value, null included, loads it as a policy and opens the policy
        /// summary.
        /// </summary>
        public string pQuoteType { get; set; }

        /// <summary>
        /// Each successful GetPolList replaces this list rather than adding to it. A failed or
        /// non-success call leaves the previous items.
        /// </summary>
        public List<MobtPolicyListItem> LstPolicyListItems;

        public bool renewYn;
        private ObservableCollection<PolicyByProd> policyList;

        public bool RenewYn
        {
            get { return renewYn; }
            set
            {
                this.renewYn = value;
                OnPropertyChanged("RenewYn");
            }
        }

        public ObservableCollection<PolicyByProd> PolicyList
        {
            // While no collection is set, each read returns a new empty collection, so a binding
            // never gets null.
            get { return this.policyList ?? new ObservableCollection<PolicyByProd>(); }
            set
            {
                this.policyList = value;
                OnPropertyChanged("PolicyList");
            }
        }

        public PleasureBoatListViewModel() : base()
        {
            LstPolicyListItems = new List<MobtPolicyListItem>();
            // The command parameter is the tapped list item. The handler ignores any object that
            // is not a MobtPolicyListItem.
            this.CmdViewPol = new Command(async y => await OnCmdViewPol_ClickAsync(y));
            this.CmdViewRenew = new Command(async y => await OnCmdRenew_ClickAsync(y));
        }

        async Task OnCmdViewPol_ClickAsync(object obj)
        {
            // The loading dialog stays up through the fetch and the page push. It closes when the
            // using block ends.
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
            // No dialog is shown here because OnRenew_ClickAsync opens its own.
            var selectedItem = obj as MobtPolicyListItem;
            if (selectedItem != null)
            {
                await OnRenew_ClickAsync(selectedItem.PolUid);
            }
        }

        /// <summary>
        /// Adds the user, line and language filters to the caller's list; the items are kept in
        /// LstPolicyListItems.
        /// </summary>
        public async Task<ObservableCollection<PolicyByProd>> GetPolList(List<SearchFilterItems> lstFilteritems)
        {
            // Any exception is swallowed and the method returns normally, including a failed
            // request or a body that cannot be read as the expected JSON.
            try
            {
                IsBusy = true;
                // The three filters are added to the caller's own list object, so a list passed
                // again already holds the ones from the earlier call.
                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pUserId", SearchValue = Session.UserId });
                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pLobCode", SearchValue = "20" });
                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pLanguage", SearchValue = Session.Language });
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var lstPolicies = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        // The items are taken only when Status is 1.
                        if (lstPolicies.Status == 1)
                        {
                            LstPolicyListItems = lstPolicies.Data;
                        }
                    }
                    IsBusy = false;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// A quote opens the quote summary; a policy opens the policy summary with the renewal
        /// check.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            try
            {
                var objSummaryViewModel = new PleasureBoatSummaryViewModel();
                // Each load runs on a pool thread and is waited on, so the view model is filled
                // before a page is built. pQuoteType tells the load whether id is a quote or a
                // policy.
                Task.Run(async () => await objSummaryViewModel.FetchPolicyDetails(id, pQuoteType)).Wait();
                Task.Run(async () => await objSummaryViewModel.OnLoadAsync(id)).Wait();
                if (pQuoteType == "Q")
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(objSummaryViewModel), true);
                }
                else
                {
                    // Only the policy path runs the renewal check, and it finishes before the
                    // policy summary page is built.
                    Task.Run(async () => await objSummaryViewModel.PolicyDueforRenewal(id)).Wait();
                    await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatPolicySummaryPage(objSummaryViewModel), true);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Renews the policy into a new quote and opens that quote's summary.
        /// </summary>
        public async Task OnRenew_ClickAsync(long id)
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                var renewPolicyRequest = new RenewPolicyRequest();
                // The policy id goes to the server as a string. The session's auth token travels
                // in pSessionId.
                renewPolicyRequest.pPolSysId = Convert.ToString(id);
                renewPolicyRequest.pSessionId = Session.ApiAuthToken;
                renewPolicyRequest.pLang = Session.Language;
                renewPolicyRequest.pUsrId = Session.UserId;
                renewPolicyRequest.pLobCode = "20";
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", renewPolicyRequest))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var retVal = await response.Content.ReadAsAsync<RenewPolicyResponse>();
                        // If the reply has no PropMobtPolicy, no renewed quote came back and
                        // nothing opens.
                        if (retVal.PropMobtPolicy != null)
                        {
                            var objSummaryViewModel = new PleasureBoatSummaryViewModel();
                            objSummaryViewModel.pPoluid = retVal.PropMobtPolicy.PolUid;
                            // The renewal is a new quote, so it is loaded with "Q" and opened in
                            // the quote summary whatever pQuoteType holds.
                            Task.Run(async () => await objSummaryViewModel.FetchPolicyDetails(objSummaryViewModel.pPoluid, "Q")).Wait();
                            Task.Run(async () => await objSummaryViewModel.OnLoadAsync(objSummaryViewModel.pPoluid)).Wait();
                            await Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(objSummaryViewModel));
                        }
                    }
                }
            }
        }
    }
}
