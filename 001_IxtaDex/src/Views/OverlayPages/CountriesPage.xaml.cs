using System;
using System.Linq;
using IxtaDex.Models;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views.OverlayPages
{
    /// <summary>
    /// The country picker: every country of App.listAllCountryModel with its calling code; the
    /// chosen one is handed to onSelected once the popup has closed.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CountriesPage : PopupPage
    {
        readonly Action<CountryModel> onSelected;

        public CountriesPage(Action<CountryModel> onSelected)
        {
            InitializeComponent();
            this.onSelected = onSelected;
            countryList.ItemsSource = App.listAllCountryModel;
        }

        void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.NewTextValue;
            countryList.ItemsSource = string.IsNullOrWhiteSpace(text)
                ? App.listAllCountryModel
                : App.listAllCountryModel.Where(country => country.Name != null && country.Name.IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        async void CountryList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (!(e.SelectedItem is CountryModel country))
                return;

            await PopupNavigation.Instance.PopAsync();
            onSelected?.Invoke(country);
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
