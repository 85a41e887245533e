/*
 * Page for entering a one-time code against a search quote; the second constructor binds the given
 * view model, and a shared text-changed handler moves focus between code boxes as digits are
 * typed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.PartialViews;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchQuoteVerificationPage : ContentPage
    {
        public SearchQuoteVerificationPage()
        {
            InitializeComponent();
        }

        public SearchQuoteVerificationPage(SearchQuoteViewModel pSearchQuote)
        {
            InitializeComponent();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model.
            this.BindingContext = pSearchQuote;
        }

        void Otp_TextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Abs.Controls.FlexEntry;
            // Focus moves only once a box holds exactly one character; clearing a box leaves focus
            // where it is.
            if (entry.Text.Length == 1)
            {
                // Each box's AutomationId from the XAML tells which one fired, so typing in "1"
                // sends focus to feOtp2.
                switch (entry.AutomationId)
                {
                    case "1":
                        feOtp2.Focus();
                        break;
                    case "2":
                        feOtp3.Focus();
                        break;
                    case "3":
                        feOtp4.Focus();
                        break;
                    case "4":
                        feOtp2.Focus();
                        break;
                }
            }
        }
    }
}
