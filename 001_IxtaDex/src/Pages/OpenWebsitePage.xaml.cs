using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Pages
{
    /// <summary>
    /// The payment gateway's page for the payment payUid, opened at the address the payment
    /// request gave.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenWebsitePage : ContentPage
    {
        public string PayUid { get; }

        public OpenWebsitePage(string url, string payUid)
        {
            InitializeComponent();
            PayUid = payUid;
            webView.Source = url;
        }
    }
}
