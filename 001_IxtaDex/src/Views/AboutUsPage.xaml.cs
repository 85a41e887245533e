using System;
using System.Reflection;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Views
{
    /// <summary>
    /// About the app: its name and version, opened from the dashboard menu.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUsPage : PopupPage
    {
        public AboutUsPage()
        {
            InitializeComponent();
            AssemblyName app = typeof(App).GetTypeInfo().Assembly.GetName();
            appNameLabel.Text = app.Name + " " + app.Version;
        }

        async void CloseButton_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
