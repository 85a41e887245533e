/*
 * Lists domestic-worker policies for the signed-in user and opens the one the user picks.
 * GetPolList adds user, pLobCode and language filters to a caller's filter list, posts it to the
 * policy-list API and keeps the returned items in LstPolicyListItems; GetPolListNew posts the list
 * unchanged and returns the items instead. The view command passes the chosen item's PolUid to
 * FetchPolicyDetails, which loads a TransDomesticSummaryViewModel and pushes either the quote
 * summary page or the policy summary page. pQuoteType must be set before a policy is opened, since
 * it picks both the fetch mode and the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class DomesticWorkersListViewModel : BaseViewModel, INotifyPropertyChanged
    {
        ObservableCollection<PolicyByProd> policyList;
        /// <summary>
        /// Passed to the summary fetch; "Q" takes the quote path, and any other value takes the
        /// policy path with its renewal check.
        /// </summary>
        public string pQuoteType { get; set; }
        public bool renewYn;

        public string Lobcode { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<PolicyByProd> PolicyList
        {
            // Returns a fresh empty collection while the field is null, so bindings never get
            // null, but items added to that collection are not kept.
            get { return this.policyList ?? new ObservableCollection<PolicyByProd>(); }
            set
            {
                this.policyList = value;
                NotifyPropertyChanged(nameof(PolicyList));
            }
        }
        
        public ICommand CmdViewPol { protected set; get; }
        public ICommand CmdViewRenew { protected set; get; }
        public List<SearchFilterItems> LstFilteritems { get; set; }

        public bool RenewYn
        {
            get { return this.renewYn; }
            set { this.renewYn = value; OnPropertyChanged(nameof(RenewYn)); }
        }




        /// <summary>
        /// Set by GetPolList only when a response succeeds with Status 1; otherwise it keeps its
        /// earlier value.
        /// </summary>
        public List<MobtPolicyListItem> LstPolicyListItems;


        public DomesticWorkersListViewModel()
        {
            this.PolicyList = new ObservableCollection<PolicyByProd>();
            // The command parameter is passed through unchanged; only a MobtPolicyListItem leads
            // to a fetch.
            this.CmdViewPol = new Xamarin.Forms.Command(async y => await this.OnCmdViewPol_ClickAsync(y));
            // A renewal opens as the policy summary's renew opens it: the new quote's summary.
            this.CmdViewRenew = new Xamarin.Forms.Command(y => { if (y is MobtPolicyListItem item) new TransDomesticSummaryViewModel { pPoluid = item.PolUid }.CmdStepRenew.Execute(null); });

        }
        public void LoadPolicyDetails()
        {
            List<SearchFilterItems> lstFilteritems = new List<SearchFilterItems>();

            lstFilteritems.Add(new SearchFilterItems() { SearchKey = "POL_NO", SearchValue = "P/100" });

        }

        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {


        }
        /// <summary>
        /// Yields the response Data only for an HTTP success with Status 1; any other status,
        /// failed request or exception yields null.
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

                        var loginResponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        // Status 1 marks an accepted request; any other value falls through to the
                        // null result.
                        if (loginResponse.Status == 1)
                        {
                            IsBusy = false;
                            return loginResponse.Data;
                        }

                    }
                    else
                    {
                        var responseContent = response.StatusCode;
                    }

                    IsBusy = false;
                }
            }
            catch (Exception exc)
            {

            }
            return null;

        }
        /// <summary>
        /// The three keys are appended to the caller's own list, so reusing one list adds them
        /// again on each call. The returned task yields null on every path; read the items from
        /// LstPolicyListItems.
        /// </summary>
        public async Task<ObservableCollection<PolicyByProd>> GetPolList(List<SearchFilterItems> lstFilteritems)
        {
            try
            {
                IsBusy = true;
                var searchFilterItems_UserId = new SearchFilterItems();
                searchFilterItems_UserId.SearchKey = "pUserId";
                searchFilterItems_UserId.SearchValue = Session.UserId;
                lstFilteritems.Add(searchFilterItems_UserId);
                var searchFilterItems_LobCode = new SearchFilterItems();
                searchFilterItems_LobCode.SearchKey = "pLobCode";
                searchFilterItems_LobCode.SearchValue = "50";
                lstFilteritems.Add(searchFilterItems_LobCode);
                var searchFilterItems_Language = new SearchFilterItems();
                searchFilterItems_Language.SearchKey = "pLanguage";
                searchFilterItems_Language.SearchValue = Session.Language;
                lstFilteritems.Add(searchFilterItems_Language);
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {
                    if (response.IsSuccessStatusCode)
                    {


                        var loginResponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        if (loginResponse.Status == 1)
                        {
                            // Replaces the whole list rather than merging, so the field holds only
                            // the latest result.
                            LstPolicyListItems = loginResponse.Data;
                            IsBusy = false;
                            return null;
                        }
                    }
                    else
                    {
                        var responseContent = response.StatusCode;
                    }

                    IsBusy = false;
                }
            }
            catch (Exception exc)
            {
                // Clears the busy flag so the indicator stops after a failed request; the
                // exception itself is discarded.
                IsBusy = false;
            }
            return null;

        }

        async Task OnCmdViewPol_ClickAsync(object obj)
        {
            // The loading dialog stays up through the fetch and the page push and is dismissed
            // when the block exits, including on an exception.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {

                if (obj is MobtPolicyListItem)
                {
                    MobtPolicyListItem objPolicy = new MobtPolicyListItem();
                    objPolicy = obj as MobtPolicyListItem;
                    await FetchPolicyDetails(objPolicy.PolUid);

                }
            }


        }


        /// <summary>
        /// The id is the policy's PolUid. Exceptions are caught here, so a failed load leaves the
        /// user on the list with no page pushed; the result is always null.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            try
            {
                var objSummaryViewModel = new TransDomesticSummaryViewModel();
                // Each load step runs on a thread-pool thread and is awaited, so the details,
                // the load and any renewal check finish in this order before the page is pushed.
                await Task.Run(async () => await objSummaryViewModel.FetchPolicyDetails(id, pQuoteType));
                // A quote only needs its details loaded before the quote summary page opens.
                if (pQuoteType == "Q")
                {
                    await Task.Run(async () => await objSummaryViewModel.OnLoadAsync(id));
                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersSummaryPage(objSummaryViewModel), true);
                }
                else
                {
                    // A policy also gets a due-for-renewal check before its page is shown, so the
                    // page can reflect that state.
                    await Task.Run(async () => await objSummaryViewModel.OnLoadAsync(id));
                    await Task.Run(async () => await objSummaryViewModel.PolicyDueforRenewal(id));
                    await Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersPolicySummaryPage(objSummaryViewModel), true);
                }
            }
            catch (Exception exc)
            {
            }
            return null;

        }
    }
}
