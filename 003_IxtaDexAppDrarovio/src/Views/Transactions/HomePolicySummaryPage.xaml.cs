/*
 * Shows a summary of a home policy transaction, with a view model supplied by the caller as its
 * binding source. When a checkbox on the page changes, the handler reads the view model's
 * agreement flag and, if it is true, shows the policy terms and the disclaimer about the
 * third-party payment site in an alert.
 */
using IxtaDex.App.Drarovio.ViewModels;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using Newtonsoft.Json;
using IxtaDex.App.Drarovio.Helpers;
using System.Timers;
using IxtaDex.Shared.Models;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePolicySummaryPage : ContentPage
    {
        /// <summary>
        /// Holds the same instance as BindingContext, so the checkbox handler can read the
        /// agreement flag without casting BindingContext.
        /// </summary>
        TransHomeSummaryViewModel model;
        public HomePolicySummaryPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the view model twice: as BindingContext for the XAML bindings and in the field
        /// that the handler reads.
        /// </summary>
        public HomePolicySummaryPage(TransHomeSummaryViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
            model = viewModel;
        }

        /// <summary>
        /// Runs on both checking and unchecking. It tests the model's flag rather than e.Value, so
        /// the alert appears only while that flag is true.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (model.varagreeterms == true)
            {
                // Uses the application's main page, not this page. The returned task is not
                // awaited, so the handler returns while the dialog is still open.
                Application.Current.MainPage.DisplayAlert("Terms and Conditions", "• I have read the terms and condition of the policy and agree to them completely.\n • I fully understand that Northwind Assurance Group reserves the right to deny, forfeit or recover any benefit or benefits paid or payable under this policy if any part of the information provided to secure this policy is found to be false, incorrect or misleading.\n• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a different bank account. Northwind Assurance (DRAROVIO) does not guarantee or warrant the accuracy or completeness of the information, material, services or the reliability of any service, advice, opinion, statement or other information displayed or distributed on the third party site.\n• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing of any services offered on the site or any reliance on any opinion, advice, statement, memorandum, or information available on this site shall be at your sole risk.\n • Northwind Assurance employees, officers, directors and agents, expressly disclaim any liability for any deficiency in the services offered by QNB whose site you are about to access. Neither Northwind Assurance nor any of their directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event of any deficiency in the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the act or omission of any other party involved in making this site or the data contained therein available to you, or from any other cause relating to your access to, inability to access, or use of the site or these materials","OK");
            }
        }
    }
}
