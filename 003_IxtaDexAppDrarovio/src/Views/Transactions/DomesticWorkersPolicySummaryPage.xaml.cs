/*
 * Shows a domestic-workers policy summary bound to a view model the caller supplies, and pops up
 * the terms and conditions when the agreement checkbox turns on. The view-model constructor uses
 * the same object as both the binding context and the field the checkbox handler reads, so the
 * bindings and the handler share one state.
 */
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.ViewModels;
using Newtonsoft.Json;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Xamarin.Essentials.Permissions;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DomesticWorkersPolicySummaryPage : ContentPage
    {
        /// <summary>
        /// Holds the same instance as BindingContext when the page is built through the view-model
        /// constructor; the checkbox handler reads its agreement flag.
        /// </summary>
        TransDomesticSummaryViewModel model;
        public DomesticWorkersPolicySummaryPage()
        {
            // Builds the page from its XAML alone; this constructor sets neither a binding context
            // nor the model field.
            InitializeComponent();
        }
        public DomesticWorkersPolicySummaryPage(TransDomesticSummaryViewModel viewModel)
        {
            InitializeComponent();                       
            // Set after InitializeComponent, so the bindings created from the XAML resolve against
            // this view model.
            BindingContext = viewModel;
            model = viewModel;
        }

        
        /// <summary>
        /// Tests the view model's flag rather than e.Value. The alert appears only when that flag
        /// reads true, so unticking the box shows nothing.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (model.varagreeterms)
            {
                // The task from DisplayAlert is not awaited, so the handler returns at once. The
                // single OK button only dismisses the dialog and does not change the checkbox
                // state.
                Application.Current.MainPage.DisplayAlert("Terms and Conditions", "• I have read the terms and condition of the policy and agree to them completely." +
                    "\n • I fully understand that Harbor Mutual Takaful Company reserves the right to deny, forfeit or recover any benefit or benefits paid or payable under this policy if any part of the information " +
                    "provided to secure this policy is found to be false, incorrect or misleading." +
                    "\n• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a different bank account." +
                    " Harbor Mutual (HMT) does not guarantee or warrant the accuracy or completeness of the information, material, services or the reliability of any service, " +
                    "advice, opinion, statement or other information displayed or distributed on the third party site." +
                    "\n• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing of any services offered on the site or any reliance on any opinion," +
                    " advice, statement, memorandum, or information available on this site shall be at your sole risk." +
                    "\n • Harbor Mutual employees, officers, directors and agents, expressly disclaim any liability for any deficiency in the services offered by QNB whose site you are about to access." +
                    " Neither Harbor Mutual nor any of their directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event of any deficiency in " +
                    "the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the act or omission of any other party involved in making this site or the data contained " +
                    "therein available to you, or from any other cause relating to your access to, inability to access, or use of the site or these materials", "OK");
            }


        }
    }
}
