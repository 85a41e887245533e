/*
 * Shows a searchable list of policies for one quote type. The constructor keeps the type it is
 * given. Each time the page appears, it reloads the list through the view model, using that type
 * as a filter. The search bar narrows the items shown, and a row's View button asks the view model
 * to load details for that row's contract number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.AppEntities;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelListPage : ContentPage
    {
        TravelListViewModel model;
        string _Quotetype;
        /// <summary>
        /// The name argument is the quote type: it becomes the pQuotetype search filter and is
        /// copied to the view model when the page appears.
        /// </summary>
        public TravelListPage(string name)
        {
            InitializeComponent();
            BindingContext = model = new TravelListViewModel();
            _Quotetype = name;
        }

        void SbPolSearch_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            string varKeyword = sbPolSearch.Text ?? string.Empty;
            // Policy number and insured name are matched case-insensitively. The filter runs over
            // the full LstPolicyListItems each time, so clearing the search bar restores the whole
            // list.
            lstPolListing.ItemsSource = model.LstPolicyListItems.Where(p => p.PolNo.ToLower().Contains(varKeyword.ToLower()) || p.PolAssrName.ToLower().Contains(varKeyword.ToLower())).ToList();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            List<SearchFilterItems> searchFilterItemsList = new List<SearchFilterItems>() {
                new SearchFilterItems(){SearchKey="POL_NO", SearchValue="P/100" },
                new SearchFilterItems(){SearchKey="pQuotetype", SearchValue = _Quotetype},
            };
            // The list is fetched again on every appearance. Any text left in the search bar is
            // not reapplied, so the full LstPolicyListItems is shown afterwards.
            model.PolicyList = await model.GetPolList(searchFilterItemsList);
            model.pQuoteType = _Quotetype;
            // RenewYn is true only for quote type "R". Any other value, including null, sets it
            // false.
            if (model.pQuoteType == "R")
            {
                model.RenewYn = true;
            }
            else
            {
                model.RenewYn = false;
            }
            lstPolListing.ItemsSource = model.LstPolicyListItems;
        }

        async void View_ClickedAsync(object sender, EventArgs e)
        {
            Button btnView = sender as Button;
            // Only a non-empty CommandParameter is converted to the contract number passed to
            // FetchPolicyDetails.
            if (!string.IsNullOrEmpty(Convert.ToString(btnView.CommandParameter)))
            {
                long pContractNo = Convert.ToInt64(btnView.CommandParameter);
                await model.FetchPolicyDetails(pContractNo);
            }
        }
    }
}
