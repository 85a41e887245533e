/*
 * A Xamarin.Forms page for a motor transaction summary, bound to a TransMotorSummaryViewModel. The
 * view-model constructor sets the binding context and keeps the same instance in a field, and the
 * checkbox handler reads that field. When the view model's agreement flag is true, the handler
 * shows a terms dialog.
 */
using IxtaDex.App.Drarovio.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.Views.Transactions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MotorSummaryPage : ContentPage
    {
        /// <summary>
        /// Set only by the view-model constructor. It is the same object as BindingContext, so the
        /// handler reads the state that the XAML bindings update.
        /// </summary>
        private TransMotorSummaryViewModel model;

        /// <summary>
        /// Builds the visual tree only, with no binding context, and leaves model null.
        /// </summary>
        public MotorSummaryPage()
        {
            InitializeComponent();
        }

        public MotorSummaryPage(TransMotorSummaryViewModel viewModel)
        {
            InitializeComponent();
            // The binding context is set after InitializeComponent, so XAML bindings resolve
            // against this view model.
            BindingContext = viewModel;
            model = viewModel;
        }

        void CheckBox_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Checking the flag means the dialog appears only when it is true. Unchecking the box
            // shows nothing.
            if (model.varagreeterms)
            {
                // The alert is not awaited, so the handler returns at once. It is shown on the
                // application's main page, not necessarily on this page.
                Application.Current.MainPage.DisplayAlert("Terms and Conditions", "• I have read the terms and condition of the policy and agree to them completely." + "\n" +
                              " • I fully understand that Seabright Cover Company reserves the right to deny, forfeit or recover any benefit or benefits paid or payable under this policy if any part of the information provided to secure this policy is found to be false, incorrect or misleading." + "\n" +
                              "• At your request, you are being re-directed to a third party site- QNB payment site, wherein you can make payment from a different bank account. Seabright Cover (SBC) does not guarantee or warrant the accuracy or completeness of the information, material, services or the reliability of any service, advice, opinion, statement or other information displayed or distributed on the third party site." + "\n" +
                              "• You shall access the site solely for purpose of payment of your policy premium and you understand and acknowledge that availing of any services offered on the site or any reliance on any opinion, advice, statement, memorandum, or information available on this site shall be at your sole risk." + "\n" +
                              " • Seabright Cover employees, officers, directors and agents, expressly disclaim any liability for any deficiency in the services offered by QNB whose site you are about to access. Neither Seabright Cover nor any of their directors, officers and employees will be liable to or have any responsibility of any kind for any loss that you incur in the event of any deficiency in the services of QNB to whom the site belongs, failure or disruption of the site of QNB, or resulting from the act or omission of any other party involved in making this site or the data contained therein available to you, or from any other cause relating to your access to, inability to access, or use of the site or these materials", "OK");
            }
        }
    }
}
