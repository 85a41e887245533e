/*
 * Lists the signed-in user's policies and opens the one the user picks. GetPolList and
 * GetPolListNew post search filters to the ListPolicy endpoint. GetPolList adds the user,
 * line-of-business and language filters itself and keeps the rows in LstPolicyListItems, while
 * GetPolListNew sends the filters unchanged and returns the rows. CmdViewPol passes a tapped
 * MobtPolicyListItem to FetchPolicyDetails, which loads it through a TransHomeSummaryViewModel and
 * pushes a quote or policy summary page chosen by pQuoteType, so pQuoteType must be set before a
 * row is opened.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class HomeListViewModel : BaseViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for PolicyList; it can be null if null is assigned through the property.
        /// </summary>
        private ObservableCollection<PolicyByProd> policyList;
        /// <summary>
        /// Public field behind RenewYn; writing it directly skips the change notification that the
        /// RenewYn setter raises.
        /// </summary>
        public bool renewYn;


        public string Lobcode { get; set; }
        public  ObservableCollection<PolicyByProd> PolicyList
        {
            get { 
                // While the field is null, each read returns a new empty collection that is not
                // stored, so items added to that returned collection are not kept; only assigning
                // the property makes a collection persist.
                if(policyList != null)
                {
                    return policyList;

                }
                else
                {
                    return new ObservableCollection<PolicyByProd>();
                }
            }
            set
            {
                policyList = value;
                NotifyPropertyChanged();

            }
        }
        /// <summary>
        /// Chooses the page FetchPolicyDetails opens: "Q" gives the quote summary, and any other
        /// value, null included, gives the policy summary.
        /// </summary>
        public string pQuoteType { get; set; }

        public bool RenewYn
        {
            get { return renewYn; }
            set { renewYn = value; OnPropertyChanged(nameof(RenewYn)); }
        }
        /// <summary>
        /// Starts as an empty list and is replaced by GetPolList with the rows from a response that
        /// succeeds with Status 1.
        /// </summary>
        public List<MobtPolicyListItem> LstPolicyListItems;
        public List<SearchFilterItems> LstFilteritems { get; set; }
        public ICommand CmdViewPol { get; protected set; }
        public ICommand CmdViewRenew { get; protected set; }
        private void NotifyPropertyChanged([CallerMemberName] String propertyName = "")
        {
        }
        public HomeListViewModel()
        {             
            PolicyList = new ObservableCollection<PolicyByProd>();
            LstPolicyListItems = new List<MobtPolicyListItem>();           
            // Assigning commands
            CmdViewPol = new Command(async (y) => await OnCmdViewPol_ClickAsync(y));
            // A renewal opens as the policy summary's renew opens it: the new quote's summary.
            CmdViewRenew = new Command(y => { if (y is MobtPolicyListItem item) new TransHomeSummaryViewModel { pPoluid = item.PolUid }.CmdStepRenew.Execute(null); });
        }

        private async Task OnCmdViewPol_ClickAsync(object obj)
        {
            // The loading overlay is disposed only after FetchPolicyDetails completes, so it stays
            // up until the policy is fetched and its page is pushed.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {
                if (obj is MobtPolicyListItem u)
                {
                    await FetchPolicyDetails(u.PolUid);
                }
            }
        }
        
        /// <summary>
        /// Returns the rows only when the call succeeds and the body's Status is 1; a non-success
        /// code, any other Status or an exception each give null. IsBusy is cleared on every path.
        /// </summary>
        public async Task<List<MobtPolicyListItem>> GetPolListNew(List<SearchFilterItems> lstFilteritems)
        {
            try
            {
                IsBusy = true;
                // The filter list is posted exactly as given, without the user, line-of-business
                // or language filters that GetPolList adds.
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var t = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        if (t.Status == 1)
                        {
                            IsBusy = false;
                            return t.Data;
                        }

                    }
                    else
                    {
                        var a = response.StatusCode;
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
            return null;
        }

        /// <summary>
        /// Appends three filters to the caller's list, posts it, and on success with Status 1
        /// stores the rows in LstPolicyListItems; the returned value is null on every path, so
        /// callers read LstPolicyListItems instead.
        /// </summary>
        public async Task<System.Collections.ObjectModel.ObservableCollection<PolicyByProd>> GetPolList(List<SearchFilterItems> lstFilteritems)
        {
            try
            {
                IsBusy = true;
                // The filters go into the list object passed in, so the caller sees them
                // afterwards, and a second call with the same list appends all three again.
                var objSearchKeyval = new SearchFilterItems();
                objSearchKeyval.SearchKey = "pUserId";
                // User and language are read from Session, so a logged-in session is expected; the
                // line-of-business value is fixed here and is not taken from Lobcode.
                objSearchKeyval.SearchValue = Session.UserId;
                lstFilteritems.Add(objSearchKeyval);
                var objSearchKeyval1 = new SearchFilterItems();
                objSearchKeyval1.SearchKey = "pLobCode";
                objSearchKeyval1.SearchValue = "30";
                lstFilteritems.Add(objSearchKeyval1);
                var objSearchKeyval2 = new SearchFilterItems();
                objSearchKeyval2.SearchKey = "pLanguage";
                objSearchKeyval2.SearchValue = Session.Language;
                lstFilteritems.Add(objSearchKeyval2);
                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var response1 = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);
                        if (response1.Status == 1)
                        {
                            LstPolicyListItems = response1.Data;                            
                            IsBusy = false;
                            return null;
                        }

                    }
                    else
                    {
                        var a = response.StatusCode;
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
            }
            return null;
        }

        public void LoadPolicyDetails()
        {
        }

        /// <summary>
        /// Fills a fresh summary view model for the given id, then pushes the page for its kind.
        /// Any exception is caught and ends the method with no page pushed, and the result is null
        /// in every case.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            var objSummaryViewModel = new TransHomeSummaryViewModel();
            try
            {

                // This fetch runs for both kinds before the branch, with pQuoteType passed
                // through.
                await objSummaryViewModel.FetchPolicyDetails(id, pQuoteType);
             
                //Quote Transaction
                if (pQuoteType == "Q")
                {
                    await objSummaryViewModel.OnLoadAsync(id);
                    await App.Current.MainPage.Navigation.PushAsync(new HomeSummaryPage(objSummaryViewModel));                   
                }
                //Policy Transaction
                else
                {
                    await objSummaryViewModel.OnLoadAsyncPolicyCore(id);
                    // Policies also get a renewal check, which is awaited before the page is
                    // pushed.
                    await objSummaryViewModel.PolicyDueforRenewal(id);
                    await App.Current.MainPage.Navigation.PushAsync(new HomePolicySummaryPage(objSummaryViewModel));
                }
            }
            catch (Exception e)
            {
            }
            return null;
        }
               

    }
}
