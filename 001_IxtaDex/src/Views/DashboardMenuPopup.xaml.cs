using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The dashboard's drop-down menu, opened over the dashboard: an overlay and the menu whose list the
    /// dashboard view model fills each time the menu opens.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardMenuPopup : PopupPage
    {
        public DashboardMenuPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the menu when it is hidden, closes it when it shows.
        /// </summary>
        public async void HideShowMenu()
        {
            bool show = !BtnDropdownMenu.IsVisible;
            BtnDropdownMenuOverlay.IsVisible = BtnDropdownMenu.IsVisible = show;
            if (show)
                await PopupNavigation.Instance.PushAsync(this);
            else
                await PopupNavigation.Instance.PopAsync();
        }

        /// <summary>
        /// Hides the menu. A tap of the user's (sender set) also closes the popup; the view model calls it
        /// with no sender once a chosen entry has closed the popup itself.
        /// </summary>
        public async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            BtnDropdownMenuOverlay.IsVisible = BtnDropdownMenu.IsVisible = false;
            if (sender != null)
                await PopupNavigation.Instance.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            TapGestureRecognizer_Tapped(this, EventArgs.Empty);
            return true;
        }
    }
}
