/*
 * Shows a searchable list of policies for one quote type. The constructor keeps the quote type and
 * binds a new view model. Each appearance reloads policies through the view model, using a fixed
 * policy-number filter plus that quote type, and then shows its items. The search bar filters
 * those items, and a row button fetches details by the sequence number in its command parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Shared = IxtaDex.Shared;
using System.Linq;
using IxtaDex.App.Drarovio.ViewModels;
using System.Collections.Generic;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeListPage : ContentPage
    {
        HomeListViewModel model;
        string _Quotetype;

        #region Constructor
        public HomeListPage(string name)
        {
            InitializeComponent();
            sbPolSearch.TextChanged += SbPolSearch_TextChanged;
            BindingContext = model = new HomeListViewModel();
            _Quotetype = name;
        }
        #endregion

        private void SbPolSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null search text becomes empty, which every item contains, so clearing the bar
            // restores the full list.
            var varKeyword = sbPolSearch.Text ?? string.Empty;

            // Both sides are lowered, so matching ignores case: keyword "ab" matches policy number
            // "XAB1".
            lstPolListing.ItemsSource = model.LstPolicyListItems.Where(p => p.PolNo.ToLower().Contains(varKeyword.ToLower()) || p.PolAssrName.ToLower().Contains(varKeyword.ToLower())).ToList();
        }

        #region Overriden Methods
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            List<SearchFilterItems> varLstSearchKey = new List<SearchFilterItems>()
            {
                new SearchFilterItems() { SearchKey = "POL_NO", SearchValue = "P/100" },
                new SearchFilterItems() { SearchKey = "pQuotetype", SearchValue = _Quotetype, },
            };

            model.PolicyList = await model.GetPolList(varLstSearchKey);
            model.pQuoteType = _Quotetype;

            // Only "R" sets the renewal flag; any other quote type, null included, clears it.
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
        #endregion

        #region Events
        async void View_ClickedAsync(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            // A null parameter converts to an empty string, so rows without one fetch nothing.
            if (!string.IsNullOrEmpty(Convert.ToString(btn.CommandParameter)))
            {
                long longSeqNo = Convert.ToInt64(btn.CommandParameter);
                await model.FetchPolicyDetails(longSeqNo);
            }
        }
        #endregion
    }
}
