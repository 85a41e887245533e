/*
 * A popup over the dashboard that builds its own GeneralViewModel. Each time it appears, it runs
 * the view model's notification-tapped command to fill the list. The close button pops the topmost
 * popup.
 */
using System;
using IxtaDex.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// The user's notifications, opened over the dashboard.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardClaimNotifyPage : PopupPage
    {
        GeneralViewModel Model => (GeneralViewModel)BindingContext;

        public DashboardClaimNotifyPage()
        {
            InitializeComponent();
            // Model casts this binding context, so OnAppearing depends on it being set here before
            // the page appears.
            BindingContext = new GeneralViewModel(Navigation, false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Model.NotificationTappedCommand.Execute(null);
        }

        async void CloseButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
