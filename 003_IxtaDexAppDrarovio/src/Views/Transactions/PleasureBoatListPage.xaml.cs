/*
 * Loads policies for the quote type given at construction, shows them in a list, narrows them as
 * the user types, and asks the view model for one policy's details when its View button is
 * pressed. Search filters LstPolicyListItems, the same collection OnAppearing binds.
 */
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PleasureBoatListPage : ContentPage
    {
        PleasureBoatListViewModel model;
        string _Quotetype;
        public PleasureBoatListPage(string name)
        {
            InitializeComponent();
            BindingContext = model = new PleasureBoatListViewModel();
            // Kept until OnAppearing, where it becomes the pQuotetype filter and sets RenewYn.
            _Quotetype = name;
        }

        void SbPolSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null search text becomes empty, and every string contains the empty string, so
            // clearing the box shows every item again.
            var varKeyword = sbPolSearch.Text ?? string.Empty;
            // Policy number and name matching both ignore case. A null PolNo or PolAssrName on
            // any item throws here.
            lstPolListing.ItemsSource = model.LstPolicyListItems.Where(p => (p.PolNo.ToLower().Contains(varKeyword.ToLower())) || (p.PolAssrName.ToLower().Contains(varKeyword.ToLower()))).ToList();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on each appearance, so returning to the page reloads the list.
            List<SearchFilterItems> filters = new List<SearchFilterItems>() { new SearchFilterItems() { SearchKey = "POL_NO", SearchValue = "P/100" }, new SearchFilterItems() { SearchKey = "pQuotetype", SearchValue = _Quotetype } };
            model.PolicyList = await model.GetPolList(filters);
            model.pQuoteType = _Quotetype;

            // Only an exact, case-sensitive "R" sets RenewYn; any other value, null included,
            // clears it.
            if (model.pQuoteType == "R")
            {
                model.RenewYn = true;
            }
            else
            {
                model.RenewYn = false;
            }

            // Binds the full list, ignoring any text still in the search bar.
            lstPolListing.ItemsSource = model.LstPolicyListItems;
        }

        async void View_ClickedAsync(object sender, EventArgs e)
        {
            var varBtn = sender as Button;
            // A null or empty parameter does nothing.
            if (!string.IsNullOrEmpty(Convert.ToString(varBtn.CommandParameter)))
            {
                var varPolId = Convert.ToInt64(varBtn.CommandParameter);
                await model.FetchPolicyDetails(varPolId);
            }
        }

    }
}
