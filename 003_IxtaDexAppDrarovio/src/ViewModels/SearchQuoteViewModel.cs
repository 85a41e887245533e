/*
 * Drives the motor search and OTP screen: cmdSubmit checks the bound search fields and opens a
 * MotorListPage for quotes or renewals, and CmdContinue checks the four entered OTP digits against
 * GeneratedOtp before opening a summary page. The bound properties are shared state that the view,
 * or whoever opens this screen, must set before either command runs; pLobCode, pQuoteType, Poluid
 * and RenewYn choose the branch. When RenewYn is anything but "N", the OTP path first asks the
 * server to renew the policy and then shows the resulting quotation. Both commands run inside a
 * loading dialog that closes when its using block exits.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Account;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class SearchQuoteViewModel : BaseViewModel
    {
        public string pLobCode { get; set; }

        public string pQuoteType { get; set; }

        public ICommand cmdSubmit { get; protected set; }

        public ICommand CmdContinue { get; protected set; }
        public string QatarID { get; set; }

        public string RenewYn { get; set; }

        public bool Quotation { get; set; }

        public string PolicyNumber { get; set; }

        public bool Renewal { get; set; }

        public long Poluid { get; set; }

        public string QuotNumber { get; set; }

        /// <summary>
        /// The expected code, compared with varOtp1 to varOtp4 joined in order; for example, digits
        /// 1, 2, 3 and 4 must match "1234".
        /// </summary>
        public string GeneratedOtp { get; set; }

        public string varOtp1 { get; set; }

        public string varOtp2 { get; set; }

        public string varOtp3 { get; set; }

        public string varOtp4 { get; set; }

        public SearchQuoteViewModel()
        {
            // Each command wraps its async handler in a Command, so the view binds cmdSubmit and
            // CmdContinue.
            cmdSubmit = new Command(async () => await OnSearchQuote_ClickAsync());
            CmdContinue = new Command(async () => await OnVerifyotp_ClickAsync());
            if (pQuoteType == "Q")
            {
                this.Renewal = false;
                this.Quotation = true;
            }

            else
            {
                this.Renewal = true;
                this.Quotation = false;
            }



        }

        private async Task OnVerifyotp_ClickAsync()
        {
            TransMotorSummaryViewModel objSummaryViewModel;

            using (UserDialogs.Instance.Loading("Loading"))
            {

                // Joining the strings treats a null digit as empty, so an unfilled box shortens
                // the text and the match fails unless GeneratedOtp is just as short; any mismatch
                // goes to the error alert.
                if((varOtp1 + varOtp2 + varOtp3 + varOtp4) == GeneratedOtp )
                {


                    // Only an exact "N" takes the existing-record path; any other value, null
                    // included, is handled as a renewal.
                    if (this.RenewYn == "N") 
                    {


                            objSummaryViewModel = new TransMotorSummaryViewModel();

                            // Details for Poluid are fetched with pQuoteType before either branch
                            // loads its extra data into the same view-model that the pushed page
                            // receives.
                            await Task.Run(() => objSummaryViewModel.FetchPolicyDetails(Poluid, pQuoteType));

                            // Quote type "Q" loads the summary and button visibility and shows
                            // MotorSummaryPage; every other type loads the policy core data and
                            // shows MotorPolicySummaryPage.
                            if (pQuoteType == "Q")
                            {
                                await Task.Run(() => objSummaryViewModel.OnLoadAsync(Poluid));
                                await Task.Run(() => objSummaryViewModel.OnLoadBtnVisibilityAsync(Poluid));

                                await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel));
                            }
                            else
                            {
                                await Task.Run(() => objSummaryViewModel.OnLoadAsyncPolicyCore(Poluid));

                                await Application.Current.MainPage.Navigation.PushAsync(new MotorPolicySummaryPage(objSummaryViewModel));
                            }





                    }


                    else 
                    {
                        var objSummaryViewModel1 = new TransMotorSummaryViewModel();

                        RenewPolicyRequest objRenewPolicyRequest = new RenewPolicyRequest();

                        RenewPolicyResponse objRenewPolicyResponse = new RenewPolicyResponse();

                        // The request carries the policy id as a string, plus the token, language
                        // and user id taken from Session; pLobCode is fixed at "10", the only
                        // value the search command acts on.
                        objRenewPolicyRequest.pPolSysId = Convert.ToString(Poluid);
                        objRenewPolicyRequest.pSessionId = Session.ApiAuthToken;
                        objRenewPolicyRequest.pLang = Session.Language;
                        objRenewPolicyRequest.pUsrId = Session.UserId;
                        objRenewPolicyRequest.pLobCode = "10";


                        using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/Policy/RenewPolicy", objRenewPolicyRequest))
                        {
                            // On a non-success status, or when the response has no PropMobtPolicy,
                            // no page is pushed and no message is shown; the loading dialog just
                            // closes.
                            if (responseMessage.IsSuccessStatusCode)
                            {
                                objRenewPolicyResponse = await responseMessage.Content.ReadAsAsync<RenewPolicyResponse>();

                                if (objRenewPolicyResponse.PropMobtPolicy != null)
                                {
                                    objSummaryViewModel1.VehicleInfo = objRenewPolicyResponse.PropMobtVehicle;

                                    // The renewal returns a new record whose PolUid is used from
                                    // here on instead of Poluid, and it is loaded as a quotation
                                    // ("Q") whatever pQuoteType holds.
                                    objSummaryViewModel1.pPoluid = objRenewPolicyResponse.PropMobtPolicy.PolUid;

                                    await Task.Run(() => objSummaryViewModel1.FetchPolicyDetails(objSummaryViewModel1.pPoluid, "Q"));

                                    await Task.Run(() => objSummaryViewModel1.OnLoadAsync(objSummaryViewModel1.pPoluid));

                                    // The renewed quotation opens with pay and edit shown and
                                    // refer hidden.
                                    objSummaryViewModel1.IsVisibleProceedtoPay = true;
                                    objSummaryViewModel1.IsVisibleEdit = true;
                                    objSummaryViewModel1.IsVisibleRefer = false;
                                    await Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel1));
                                }

                            }
                        }






                    }





                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "OTP verification failed", "OK");
                }



            }





        }




        private async Task OnSearchQuote_ClickAsync()
        {

            using (UserDialogs.Instance.Loading("Loading"))
            {
                // Only pLobCode "10" is handled; any other value leaves the command doing nothing
                // beyond showing the loading dialog.
                if(pLobCode == "10")
                {
                    if (pQuoteType == "Q")
                    {
                        // A search needs at least one criterion: QatarID or QuotNumber may be
                        // empty, but not both, and MotorListPage receives both values as entered.
                        if (string.IsNullOrEmpty(QatarID) && string.IsNullOrEmpty(QuotNumber))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResGeneral", "valSearchQuote"), "OK");
                            return;
                        }

                        await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage("Q",QatarID, QuotNumber));
                    }

                    // Renewals follow the same rule, with PolicyNumber in place of QuotNumber; a
                    // pQuoteType other than "Q" or "R" opens nothing.
                    if (pQuoteType == "R")
                    {
                        if (string.IsNullOrEmpty(QatarID) && string.IsNullOrEmpty(PolicyNumber))
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", Localizer.GetLabel("ResGeneral", "valSearchPolicyNumber"), "OK");
                            return;
                        }

                        await Application.Current.MainPage.Navigation.PushAsync(new MotorListPage("R",QatarID, PolicyNumber));
                    }
                }

                
            }
        }
    }
}
