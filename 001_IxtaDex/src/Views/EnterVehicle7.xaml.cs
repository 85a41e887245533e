/*
 * A popup that lists the classes of use fetched for one kind, filtered by a search bar. Each time
 * it appears it fetches the list again. An HTTP failure or a null reply leaves an empty list. It
 * then applies the current search text, and typing refilters the fetched items in memory. A
 * selection pops the top popup before raising OnSourceSelected with the item, so subscribers run
 * after the popup has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using IxtaDex.Services;
using IxtaDex.Shared.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// Searches the classes of use of a kind ("vehicle"), starting from the text given; the one
    /// chosen goes to OnSourceSelected once the popup has closed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterVehicle7 : PopupPage
    {
        readonly string kind;
        List<DropDownListItem> items = new List<DropDownListItem>();

        public event EventHandler<DropDownListItem> OnSourceSelected;

        public EnterVehicle7(string kind, string searchText)
        {
            InitializeComponent();
            this.kind = kind;
            searchBar.Text = searchText;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // The kind is URL-escaped into the path, and a null kind gives an empty last
                // segment.
                items = await ApiHttp.GetJsonAsync<List<DropDownListItem>>("/api/Lov/ClassOfUse/" + Uri.EscapeDataString(kind ?? string.Empty)) ?? new List<DropDownListItem>();
            }
            catch (HttpRequestException)
            {
                items = new List<DropDownListItem>();
            }
            Filter(searchBar.Text);
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            Filter(e.NewTextValue);
        }

        void Filter(string text)
        {
            // Blank text shows every item. Otherwise, for example, "  car " matches any Desc
            // containing "car" in any case, and items with a null Desc are left out.
            itemList.ItemsSource = string.IsNullOrWhiteSpace(text)
                ? items
                : items.Where(item => item.Desc != null && item.Desc.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        async void ItemList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is DropDownListItem item))
                return;

            await PopupNavigation.Instance.PopAsync();
            OnSourceSelected?.Invoke(this, item);
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
