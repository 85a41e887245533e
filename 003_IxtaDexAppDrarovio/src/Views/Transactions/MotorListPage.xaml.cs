/*
 * Xamarin.Forms page that loads a list of policies for one quote type, narrows it as the user
 * types, and fetches a policy's details when its view button is tapped. The constructors only
 * store the quote type and, optionally, an ID and reference number. OnAppearing turns these values
 * into search filters, awaits the view model's GetPolList, sets the renew flag and binds
 * LstPolicyListItems to the list view. The search handler and the view button both work on that
 * same view model instance.
 */
using IxtaDex.App.Drarovio.CustomClasses;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorListPage : ContentPage
    {
        MotorListViewModel model;
        /// <summary>
        /// Any of these three stay null when the chosen constructor does not set them. They are
        /// sent as filter values in OnAppearing.
        /// </summary>
        private string _Quotetype;
        private string _QatarID;
        private string _QuotNum;
        public MotorListPage()
        {
            InitializeComponent();
            BindingContext = model = new MotorListViewModel();
        }

        public MotorListPage(string name)
        {
            InitializeComponent();
            BindingContext = model = new MotorListViewModel();
            _Quotetype = name;
        }

        public MotorListPage(string name, string QatarID, string QuotNum)
        {
            InitializeComponent();
            BindingContext = model = new MotorListViewModel();
            _Quotetype = name;
            _QatarID = QatarID;
            _QuotNum = QuotNum;
        }

        /// <summary>
        /// Filters the list the view model already loaded, so nothing is fetched again. The policy
        /// number and the holder name are matched regardless of case: typing "ali" matches a holder
        /// stored as "ALI". An empty keyword matches every item.
        /// </summary>
        private void SbPolSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            string varKeyword = sbPolSearch.Text ?? string.Empty;

            lstPolListing.ItemsSource = model.LstPolicyListItems
                .Where(p => p.PolNo.ToLower().Contains(varKeyword.ToLower()) || p.PolAssrName.ToLower().Contains(varKeyword.ToLower())).ToList();
        }

        /// <summary>
        /// This runs every time the page appears, so the list is fetched again and rebound on each
        /// return to the page. A filter typed earlier is then dropped.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // A non-empty session user ID sends only the policy number and quote type filters.
            // Otherwise the ID and reference number from the third constructor are added.
            if (!string.IsNullOrEmpty(IxtaDex.Helpers.Session.UserId))

            {
                var pSearchFilterItem = new List<SearchFilterItems>
                {
                    new SearchFilterItems()
                    {
                        SearchKey ="POL_NO",
                        SearchValue = "P/100"
                    },
                    new SearchFilterItems()
                    {
                        SearchKey ="pQuotetype",
                        SearchValue = _Quotetype
                    }
                };
                model.PolicyList = await model.GetPolList(pSearchFilterItem);
                model.pQuoteType = _Quotetype;
                // The comparison is exact and case-sensitive. Only "R" sets RenewYn, so a null
                // quote type from the parameterless constructor gives false.
                if (model.pQuoteType == "R")
                {
                    model.RenewYn = true;
                }
                else
                {
                    model.RenewYn = false;
                }
                // This binds the full list and replaces any filtered source the search handler
                // set.
                lstPolListing.ItemsSource = model.LstPolicyListItems;
            }
            else
            {
                // The same as the signed-in branch, plus pUserId and pRefNum. These are null
                // unless the three-argument constructor was used.
                var pSearchFilterItem = new List<SearchFilterItems>
                {
                    new SearchFilterItems()
                    {
                        SearchKey ="POL_NO",
                        SearchValue = "P/100"
                    },
                    new SearchFilterItems()
                    {
                        SearchKey ="pQuotetype",
                        SearchValue = _Quotetype
                    },
                    new SearchFilterItems()
                    {
                        SearchKey ="pUserId",
                        SearchValue = _QatarID
                    },
                    new SearchFilterItems()
                    {
                        SearchKey ="pRefNum",
                        SearchValue = _QuotNum
                    }
                };
                model.PolicyList = await model.GetPolList(pSearchFilterItem);
                model.pQuoteType = _Quotetype;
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
        }

        async void View_ClickedAsync(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // Convert.ToString gives an empty string for a null parameter, so a button without one
            // does nothing. A non-numeric parameter makes Convert.ToInt64 throw.
            if (!string.IsNullOrEmpty(Convert.ToString(btn.CommandParameter)))
            {
                var varPolicyId = Convert.ToInt64(btn.CommandParameter);
                await model.FetchPolicyDetails(varPolicyId);
            }
        }
    }
}
