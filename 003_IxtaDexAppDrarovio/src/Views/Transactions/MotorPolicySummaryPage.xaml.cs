/*
 * Shows a motor policy summary bound to a TransMotorSummaryViewModel, and shows the
 * terms-and-conditions text when the model's agreement flag is set. The view-model constructor
 * installs the model as BindingContext and also keeps it in a field, which the checkbox handler
 * reads.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorPolicySummaryPage : ContentPage
    {
        /// <summary>
        /// Keeps the model so the handler can read it without casting BindingContext; only the
        /// view-model constructor assigns it.
        /// </summary>
        ViewModels.TransMotorSummaryViewModel model;
        public MotorPolicySummaryPage()
        {
            // Builds the page with no model, so neither the bindings nor this field get set.
            InitializeComponent();
        }
        public MotorPolicySummaryPage(ViewModels.TransMotorSummaryViewModel viewModel)
        {
            InitializeComponent();

            // Binding the same instance the field keeps lets the XAML controls and the handler
            // share one state.
            BindingContext = viewModel;
            model = viewModel;

        }

       

        /// <summary>
        /// Checks the model's flag rather than e.Value, so the alert appears only while
        /// varagreeterms is true; unchecking shows nothing.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (model.varagreeterms == true)
            {
                // The returned task is not awaited, so the handler returns while the dialog is
                // still open.
                Application.Current.MainPage.DisplayAlert("Terms and Conditions", "• I have read the terms and condition of the policy and agree to them completely.\n • I fully understand that Contoso Takaful Group reserves the right to deny, forfeit or recover any benefit or benefits paid or payable under this policy if any part of the information provided to secure this policy is found to be false, incorrect or misleading.\n• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a different bank account. Contoso Takaful (CTG) does not guarantee or warrant the accuracy or completeness of the information, material, services or the reliability of any service, advice, opinion, statement or other information displayed or distributed on the third party site.\n• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing of any services offered on the site or any reliance on any opinion, advice, statement, memorandum, or information available on this site shall be at your sole risk.\n • Contoso Takaful employees, officers, directors and agents, expressly disclaim any liability for any deficiency in the services offered by QNB whose site you are about to access. Neither Contoso Takaful nor any of their directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event of any deficiency in the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the act or omission of any other party involved in making this site or the data contained therein available to you, or from any other cause relating to your access to, inability to access, or use of the site or these materials",
                      "OK");


            }
        }
    }
}
