using System;
using IxtaDex.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.Pages
{
    /// <summary>
    /// Shown in place of the app once the payment confirmation has been answered, with the payment's
    /// status as the confirmation gave it; the way back is the home page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayStatusPage : ContentPage
    {
        public PayStatusPage(string status)
        {
            InitializeComponent();
            statusLabel.Text = "Payment status: " + status;
        }

        void HomeButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
