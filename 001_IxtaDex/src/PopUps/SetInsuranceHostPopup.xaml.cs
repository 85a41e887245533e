using System;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace IxtaDex.PopUps
{
    /// <summary>
    /// Asks for the host of the insurance services when the current entity has none; it is kept
    /// on the first of App.CHCEntities, where the pages look for it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SetInsuranceHostPopup : PopupPage
    {
        public SetInsuranceHostPopup()
        {
            InitializeComponent();
            hostEntry.Text = App.CHCEntities.Select(obj => obj.InsuranceHost).First();
        }

        async void SaveButton_Clicked(object sender, EventArgs e)
        {
            string host = hostEntry.Text?.Trim();
            if (string.IsNullOrEmpty(host))
                return;

            App.CHCEntities.First().InsuranceHost = host;
            await PopupNavigation.Instance.PopAsync();
        }

        async void CancelButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
