/*
 * Shows a searchable list of policies loaded through DomesticWorkersListViewModel for the quote
 * type given to the constructor. Each appearance reloads and binds the list, search text filters
 * it in memory, and a row button fetches that policy's details.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    public partial class DomesticWorkersListPage : ContentPage
    {

        DomesticWorkersListViewModel model;
        string _Quotetype;
        public DomesticWorkersListPage(string name)
        {
            InitializeComponent();
            sbPolSearch.TextChanged += SbPolSearch_TextChanged;
            BindingContext = model = new DomesticWorkersListViewModel();
            _Quotetype = name;
        }

        private void SbPolSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null search text becomes empty, and since every string contains the empty string,
            // clearing the box shows the full list again.
            string varKeyword = sbPolSearch.Text ?? string.Empty;
            lstPolListing.ItemsSource = model.LstPolicyListItems.Where(p => p.PolNo.ToLower().Contains(varKeyword.ToLower()) || p.PolAssrName.ToLower().Contains(varKeyword.ToLower())).ToList();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            var SearchFilter = new List<SearchFilterItems>() { new SearchFilterItems { SearchKey = "POL_NO", SearchValue = "P/100" },
                                                                new SearchFilterItems{SearchKey = "pQuotetype", SearchValue = _Quotetype }
                                                               };
            // This runs on every appearance, so returning to the page reloads the list.
            model.PolicyList = await model.GetPolList(SearchFilter);
            model.pQuoteType = _Quotetype;
            // Only quote type "R" turns the renewal flag on; any other value, including null,
            // turns it off.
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
            var button = sender as Button;
            // A null or empty command parameter means there is no policy number, so nothing is
            // fetched.
            if (!string.IsNullOrEmpty(Convert.ToString(button.CommandParameter)))
            {
                long varPolNo = Convert.ToInt64(button.CommandParameter);
                await model.FetchPolicyDetails(varPolNo);
            }
        }
    }
}
