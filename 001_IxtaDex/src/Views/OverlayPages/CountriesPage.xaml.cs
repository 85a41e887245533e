using System;
using System.Collections.Generic;
using System.Linq;
using IxtaDex.Models;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.OverlayPages
{
    /// <summary>
    /// The country picker: the countries of PopUpViewModel (the server's, then the embedded file's
    /// others) with their calling codes; the chosen one is handed to onSelected, as App.listAllCountryModel
    /// holds it, once the popup has closed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountriesPage : PopupPage
    {
        readonly Action<CountryModel> onSelected;
        List<CountryModel> countries = new List<CountryModel>();

        public CountriesPage(Action<CountryModel> onSelected)
        {
            InitializeComponent();
            this.onSelected = onSelected;
            LoadCountries();
        }

        async void LoadCountries()
        {
            countryList.ItemsSource = countries = await new PopUpViewModel().GetCountryList();
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.NewTextValue;
            countryList.ItemsSource = string.IsNullOrWhiteSpace(text)
                ? countries
                : countries.Where(country => country.Name != null && country.Name.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        async void CountryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is CountryModel country))
                return;

            await PopupNavigation.Instance.PopAsync();
            // The callers read the dial code (Code, Value), region (Iso) and name of the app's own list.
            onSelected?.Invoke(App.listAllCountryModel.FirstOrDefault(known => string.Equals(known.Iso, country.Code, StringComparison.OrdinalIgnoreCase)) ?? country);
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
