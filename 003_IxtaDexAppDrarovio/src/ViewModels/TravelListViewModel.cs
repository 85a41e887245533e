/*
 * Lists travel policies and opens the one the user picks. GetPolListNew and GetPolList post filter
 * entries to the policy list endpoint and accept data only when the HTTP call succeeds and the
 * response Status is 1. GetPolListNew returns that data, while GetPolList stores it in
 * LstPolicyListItems. Both set IsBusy while they run and clear it on every exit path. The view
 * command shows a loading dialog and calls FetchPolicyDetails. That method prepares a
 * TransTravelSummaryViewModel and pushes one of two summary pages, chosen by pQuoteType.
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
    public class TravelListViewModel : BaseViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for PolicyList. When it is null, the getter hands out a new empty
        /// collection on each read without storing it.
        /// </summary>
        ObservableCollection<PolicyByProd> policyList;
        private string lobcode;
        /// <summary>
        /// Filled by GetPolList when the response Status is 1, and left unchanged otherwise.
        /// </summary>
        public List<MobtPolicyListItem> LstPolicyListItems;
        public List<SearchFilterItems> LstFilteritems { get; set; }
        public bool renewYn;
        /// <summary>
        /// Picks the page FetchPolicyDetails pushes: "Q" opens TravelSummaryPage, and any other
        /// value, null included, opens TravelPolicySummaryPage.
        /// </summary>
        public string pQuoteType { get; set; }


        public string Lobcode
        {
            get { return lobcode; }
            set
            {
                lobcode = value;
            }
        }

        public ObservableCollection<PolicyByProd> PolicyList
        {
            get
            {
                if (policyList != null)

                    return policyList;
                else
                    return new ObservableCollection<PolicyByProd>();
            }
            set
            {
                policyList = value;
                NotifyPropertyChanged("PolicyList");

            }
        }
        public ICommand CmdViewPol { get; protected set; }
        public ICommand CmdViewRenew { get; protected set; }
        public TravelListViewModel()
        {
            PolicyList = new ObservableCollection<PolicyByProd>();
            // The command parameter is expected to be the tapped MobtPolicyListItem; any other
            // object is ignored by the handler.
            CmdViewPol = new Command(async (y) => await OnCmdViewPol_ClickAsync(y));
            // A renewal opens as the policy summary's renew opens it: the new quote's summary.
            CmdViewRenew = new Command(y => { if (y is MobtPolicyListItem item) new TransTravelSummaryViewModel { pPoluid = item.PolUid }.CmdStepRenew.Execute(null); });
        }

        public void LoadPolicyDetails()
        {
            List<SearchFilterItems> LstFilteritems = new List<SearchFilterItems>();
            LstFilteritems.Add(new SearchFilterItems { SearchKey = "POL_NO", SearchValue = "P/100" });
        }


        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
        }

        /// <summary>
        /// Posts the caller's filters unchanged. Returns the data only on an HTTP success with
        /// Status 1; non-success codes, other statuses and exceptions all yield null.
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
                        // Reads the body into the ApiResponse wrapper, whose Status decides
                        // whether Data is used.
                        ApiResponse<List<MobtPolicyListItem>> apiresponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);


                        // Only a Status of 1 returns data; any other value falls through to the
                        // null return.
                        if (apiresponse.Status == 1)
                        {

                            IsBusy = false;
                            return apiresponse.Data;
                        }
                    }
                    else
                    {
                        var result = response.StatusCode;
                    }

                    IsBusy = false;


                }


            }
            catch (Exception)
            {
                IsBusy = false;
            }


            return null;
        }




        /// <summary>
        /// Appends three entries to the caller's list, so the list is changed after the call. For
        /// example, a list holding one POL_NO entry holds four afterwards, and reusing that list on
        /// a second call adds another three.
        /// </summary>
        public async Task<ObservableCollection<PolicyByProd>> GetPolList(List<SearchFilterItems> lstFilteritems)
        {


            try
            {
                IsBusy = true;

                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pUserId", SearchValue = Session.UserId });

                // The line code is fixed at "40" here, whatever the Lobcode property holds.
                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pLobCode", SearchValue = "40" });
                lstFilteritems.Add(new SearchFilterItems { SearchKey = "pLanguage", SearchValue = Session.Language });



                using (var response = await _httpClient.PostAsJsonAsync("/Api/Policy/ListPolicy", lstFilteritems))
                {


                    if (response.IsSuccessStatusCode)
                    {
                        ApiResponse<List<MobtPolicyListItem>> apiresponse = await JsonHelper.ConvertToObjectAsync<ApiResponse<List<MobtPolicyListItem>>>(response);


                        if (apiresponse.Status == 1)
                        {
                            // The fetched items go into LstPolicyListItems; the task's own result
                            // is null on this path too.
                            LstPolicyListItems = apiresponse.Data;
                            IsBusy = false;
                            return null;
                        }
                    }
                    else
                    {
                        var result = response.StatusCode;
                    }

                    IsBusy = false;


                }


            }
            catch (Exception)
            {
                IsBusy = false;
            }


            return null;
        }


        /// <summary>
        /// Raises change notification through OnPropertyChanged from the base view model.
        /// </summary>
        public bool RenewYn
        {
            get
            {
                return renewYn;
            }

            set
            {
                renewYn = value;
                OnPropertyChanged("RenewYn");
            }
        }

        /// <summary>
        /// The loading dialog stays open until FetchPolicyDetails finishes, navigation push
        /// included, and is disposed when the using block ends. With any parameter other than a
        /// MobtPolicyListItem, it opens and closes with nothing else done.
        /// </summary>
        async Task OnCmdViewPol_ClickAsync(object obj)
        {

            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading"))
            {

                if (obj is MobtPolicyListItem selectedModel)
                {
                    await FetchPolicyDetails(selectedModel.PolUid);
                }


            }



        }


        /// <summary>
        /// Any exception from fetching, loading or navigating is swallowed, so no page opens on
        /// failure. The returned value is null on every path.
        /// </summary>
        public async Task<FetchPolicyResponse> FetchPolicyDetails(long id)
        {
            TransTravelSummaryViewModel objSummaryViewModel;
            try
            {

                objSummaryViewModel = new TransTravelSummaryViewModel();

               // The calls are awaited so the UI thread is not blocked. The details fetch with "Q"
               // always finishes before OnLoadAsync starts.
               await objSummaryViewModel.FetchPolicyDetails(id, "Q");
            
                await objSummaryViewModel.OnLoadAsync(id);



                // The same prepared view model goes to whichever page is pushed.
                if (pQuoteType == "Q")
                {


                    await Application.Current.MainPage.Navigation.PushAsync(new TravelSummaryPage(objSummaryViewModel));
                }
                else
                {

                    await Application.Current.MainPage.Navigation.PushAsync(new TravelPolicySummaryPage(objSummaryViewModel));



                }
            }
            catch (Exception)
            {

            }
            return null;
        }
    }


}
