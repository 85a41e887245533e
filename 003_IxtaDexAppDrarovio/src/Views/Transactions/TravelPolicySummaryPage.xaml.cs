/*
 * Shows a travel policy summary bound to a TransTravelSummaryViewModel and pops up the full terms
 * text in an alert when the checkbox changes while the view model's varagreeterms flag is true.
 * The view model passed to the constructor serves both as the binding context and as the field the
 * checkbox handler reads.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelPolicySummaryPage : ContentPage
    {
        /// <summary>
        /// Kept alongside BindingContext so the checkbox handler can read varagreeterms directly;
        /// only the view-model constructor assigns it.
        /// </summary>
        TransTravelSummaryViewModel model;
        /// <summary>
        /// Builds the page from XAML with neither a binding context nor a model set.
        /// </summary>
        public TravelPolicySummaryPage()
        {
            InitializeComponent();
        }
        public TravelPolicySummaryPage(TransTravelSummaryViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            model = viewModel;
        }
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Decides from the view model's flag rather than from e.Value; when the flag is false
            // nothing is shown.
            if (model.varagreeterms == true)
            {
                // Terms are one string, each item starting with a bullet and separated by newline
                // characters, so the alert shows them as a list.
                string content = "• I have read the terms and condition of the policy and agree to them completely.\n • " +
                    "I fully understand that Harbor Mutual Assurance Group reserves the right to deny, forfeit or recover any benefit or benefits paid or payable under this policy if any part of the information provided to secure this policy is found to be false, incorrect or misleading.\n" + "• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a different bank account. Harbor Mutual (HMAG) does not guarantee or warrant the accuracy or completeness of the information, material, services or the reliability of any service, advice, opinion, statement or other information displayed or distributed on the third party site.\n" +
                    "• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing of any services offered on the site or any reliance on any opinion, advice, statement, memorandum, or information available on this site shall be at your sole risk.\n" +
                    " • Harbor Mutual employees, officers, directors and agents, expressly disclaim any liability for any deficiency in the services offered by QNB whose site you are about to access. Neither Harbor Mutual nor any of their directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event of any deficiency in the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the act or omission of any other party involved in making this site or the data contained therein available to you, or from any other cause relating to your access to, inability to access, or use of the site or these materials";

                // The alert is raised on the application's main page rather than on this page,
                // with a single OK button.
                Application.Current.MainPage.DisplayAlert("Terms and Conditions", content, "OK");
            }
        }
    }

}
