/*
 * Backs the summary screen for one policy, identified by pPolUid, and exposes bindable properties
 * that raise a change notification on every set. Three tap commands open and close the insurance,
 * vehicle and driver sections. The pay command asks for confirmation, then calls
 * ExecuteMakePaymentWebApi, which pushes a payment web page and waits for it to close, then calls
 * ExecuteConfirmPaymentWebApi, which replaces the main page with a status page. The download
 * command fetches the attachment list, which also swaps this page for a download page, then
 * downloads each listed file. Each network call runs under a black-masked progress dialog, and
 * exceptions go to ExecuteLogException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using IxtaDex.Shared.Entities;
using Xamarin.Forms;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http.Formatting;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System.Net.Http;
using IxtaDex.Shared.WrapEntities;
using IxtaDex.Shared;
using IxtaDex.Shared.Enums;
using IxtaDex.Shared.Helpers;
using Acr.UserDialogs;
using IxtaDex.Shared.HelperClasses;
using IxtaDex.Pages;

namespace IxtaDex.ViewModels
{
    public partial class SummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Each section has a Box flag and a Stack flag. The tap handlers always set the Stack flag
        /// and the IsOpen flag to the opposite of the Box flag. Before the first tap all three are
        /// false, because bool fields default to false.
        /// </summary>
        bool showInsuranceDetailBox;
        public bool ShowInsuranceDetailBox { get => showInsuranceDetailBox; set { showInsuranceDetailBox = value; OnPropertyChanged("ShowInsuranceDetailBox"); } }
        bool showVehicleDetailBox;
        public bool ShowVehicleDetailBox { get => showVehicleDetailBox; set { showVehicleDetailBox = value; OnPropertyChanged("ShowVehicleDetailBox"); } }
        bool showDriverDetailBox;
        public bool ShowDriverDetailBox { get => showDriverDetailBox; set { showDriverDetailBox = value; OnPropertyChanged("ShowDriverDetailBox"); } }
        bool showInsuranceDetailStack;
        public bool ShowInsuranceDetailStack { get => showInsuranceDetailStack; set { showInsuranceDetailStack = value; OnPropertyChanged("ShowInsuranceDetailStack"); } }
        bool showVehicleDetailStack;
        public bool ShowVehicleDetailStack { get => showVehicleDetailStack; set { showVehicleDetailStack = value; OnPropertyChanged("ShowVehicleDetailStack"); } }
        bool showDriverDetailStack;
        public bool ShowDriverDetailStack { get => showDriverDetailStack; set { showDriverDetailStack = value; OnPropertyChanged("ShowDriverDetailStack"); } }
        bool showPayButton;
        public bool ShowPayButton { get => showPayButton; set { showPayButton = value; OnPropertyChanged("ShowPayButton"); } }
        bool showDownloadButton;
        public bool ShowDownloadButton { get => showDownloadButton; set { showDownloadButton = value; OnPropertyChanged("ShowDownloadButton"); } }
        bool showCbPremium;
        public bool ShowCbPremium { get => showCbPremium; set { showCbPremium = value; OnPropertyChanged("ShowCbPremium"); } }
        /// <summary>
        /// These stay equal to the matching Stack flag after every tap.
        /// </summary>
        bool isOpenInsuranceDetails;
        public bool IsOpenInsuranceDetails { get => isOpenInsuranceDetails; set { isOpenInsuranceDetails = value; OnPropertyChanged("IsOpenInsuranceDetails"); } }
        bool isOpenVehicleDetails;
        public bool IsOpenVehicleDetails { get => isOpenVehicleDetails; set { isOpenVehicleDetails = value; OnPropertyChanged("IsOpenVehicleDetails"); } }
        bool isOpenDriverDetails;
        public bool IsOpenDriverDetails { get => isOpenDriverDetails; set { isOpenDriverDetails = value; OnPropertyChanged("IsOpenDriverDetails"); } }
        /// <summary>
        /// These hold 180 while the matching Box flag is true and 0 otherwise, so a bound arrow
        /// flips with the section state.
        /// </summary>
        int insuranceDetailsDownArrowRotation;
        public int InsuranceDetailsDownArrowRotation { get => insuranceDetailsDownArrowRotation; set { insuranceDetailsDownArrowRotation = value; OnPropertyChanged("InsuranceDetailsDownArrowRotation"); } }
        int vehicleDetailsDownArrowRotation;
        public int VehicleDetailsDownArrowRotation { get => vehicleDetailsDownArrowRotation; set { vehicleDetailsDownArrowRotation = value; OnPropertyChanged("VehicleDetailsDownArrowRotation"); } }
        int driverDetailsDownArrowRotation;
        public int DriverDetailsDownArrowRotation { get => driverDetailsDownArrowRotation; set { driverDetailsDownArrowRotation = value; OnPropertyChanged("DriverDetailsDownArrowRotation"); } }

        /// <summary>
        /// These hold the constructor arguments. pPolUid keys every server call made here: the
        /// payment request, the attachment list and the download.
        /// </summary>
        long _polUid;
        public long pPolUid { get => _polUid; set { _polUid = value; OnPropertyChanged("pPolUid"); } }
        string _gotoType;
        public string pGotoType { get => _gotoType; set { _gotoType = value; OnPropertyChanged("pGotoType"); } }
        string _flag;
        public string pFlag { get => _flag; set { _flag = value; OnPropertyChanged("pFlag"); } }

        private readonly HubConnection _hubConnection;

        /// <summary>
        /// Policy and the display strings below are not assigned anywhere in this class, so
        /// whatever fills them must set them from outside for the bindings to show values.
        /// </summary>
        MobtPolicy _policy;
        public MobtPolicy Policy { get => _policy; set { _policy = value; OnPropertyChanged("Policy"); } }

        string _polFmDt;
        public string PolFmDt { get => _polFmDt; set { _polFmDt = value; OnPropertyChanged("PolFmDt"); } }
        string _polFmTm;
        public string PolFmTm { get => _polFmTm; set { _polFmTm = value; OnPropertyChanged("PolFmTm"); } }
        string _polToDt;
        public string PolToDt { get => _polToDt; set { _polToDt = value; OnPropertyChanged("PolToDt"); } }
        string _polToTm;
        public string PolToTm { get => _polToTm; set { _polToTm = value; OnPropertyChanged("PolToTm"); } }
        string _polPeriodDays;
        public string PolPeriodDays { get => _polPeriodDays; set { _polPeriodDays = value; OnPropertyChanged("PolPeriodDays"); } }
        string _polType;
        public string PolType { get => _polType; set { _polType = value; OnPropertyChanged("PolType"); } }
        string _vehicleNumber;
        public string VehicleNumber { get => _vehicleNumber; set { _vehicleNumber = value; OnPropertyChanged("VehicleNumber"); } }
        string _vehicleNation;
        public string VehicleNation { get => _vehicleNation; set { _vehicleNation = value; OnPropertyChanged("VehicleNation"); } }
        string _classOfUse;
        public string ClassOfUse { get => _classOfUse; set { _classOfUse = value; OnPropertyChanged("ClassOfUse"); } }
        string _vehicleType;
        public string VehicleType { get => _vehicleType; set { _vehicleType = value; OnPropertyChanged("VehicleType"); } }
        string _vehicleMake;
        public string VehicleMake { get => _vehicleMake; set { _vehicleMake = value; OnPropertyChanged("VehicleMake"); } }
        string _vehicleModel;
        public string VehicleModel { get => _vehicleModel; set { _vehicleModel = value; OnPropertyChanged("VehicleModel"); } }
        string _vehicleColor;
        public string VehicleColor { get => _vehicleColor; set { _vehicleColor = value; OnPropertyChanged("VehicleColor"); } }
        string _chassisNo;
        public string ChassisNo { get => _chassisNo; set { _chassisNo = value; OnPropertyChanged("ChassisNo"); } }
        string _engineNo;
        public string EngineNo { get => _engineNo; set { _engineNo = value; OnPropertyChanged("EngineNo"); } }
        string _driverName;
        public string DriverName { get => _driverName; set { _driverName = value; OnPropertyChanged("DriverName"); } }
        string _driverNation;
        public string DriverNation { get => _driverNation; set { _driverNation = value; OnPropertyChanged("DriverNation"); } }
        string _driverId;
        public string DriverId { get => _driverId; set { _driverId = value; OnPropertyChanged("DriverId"); } }
        string _mobile;
        public string Mobile { get => _mobile; set { _mobile = value; OnPropertyChanged("Mobile"); } }
        string _email;
        public string Email { get => _email; set { _email = value; OnPropertyChanged("Email"); } }
        /// <summary>
        /// Premium, VAT and pay status values are held as strings for display only; nothing here
        /// does arithmetic on them.
        /// </summary>
        string _rsaPremium;
        public string RsaPremium { get => _rsaPremium; set { _rsaPremium = value; OnPropertyChanged("RsaPremium"); } }
        string _racPremium;
        public string RacPremium { get => _racPremium; set { _racPremium = value; OnPropertyChanged("RacPremium"); } }
        string _premWOService;
        public string PremWOService { get => _premWOService; set { _premWOService = value; OnPropertyChanged("PremWOService"); } }
        string _vatAmount;
        public string VatAmount { get => _vatAmount; set { _vatAmount = value; OnPropertyChanged("VatAmount"); } }
        string _netPremium;
        public string NetPremium { get => _netPremium; set { _netPremium = value; OnPropertyChanged("NetPremium"); } }
        string _cbPremium;
        public string CbPremium { get => _cbPremium; set { _cbPremium = value; OnPropertyChanged("CbPremium"); } }
        string _cbPremiumVat;
        public string CbPremiumVat { get => _cbPremiumVat; set { _cbPremiumVat = value; OnPropertyChanged("CbPremiumVat"); } }
        string _payStatus;
        public string PayStatus { get => _payStatus; set { _payStatus = value; OnPropertyChanged("PayStatus"); } }

        /// <summary>
        /// Dropdown sources. The data-service wrappers at the end of the class return the policy
        /// and period type lists, but this class never assigns them to these properties.
        /// </summary>
        List<DropDownListItem> listPolType;
        public List<DropDownListItem> ListPolType { get => listPolType; set { listPolType = value; OnPropertyChanged("ListPolType"); } }
        List<DropDownListItem> listPeriodType;
        public List<DropDownListItem> ListPeriodType { get => listPeriodType; set { listPeriodType = value; OnPropertyChanged("ListPeriodType"); } }
        List<DropDownListItem> listVehNationality;
        public List<DropDownListItem> ListVehNationality { get => listVehNationality; set { listVehNationality = value; OnPropertyChanged("ListVehNationality"); } }
        List<DropDownListItem> listClassOfUse;
        public List<DropDownListItem> ListClassOfUse { get => listClassOfUse; set { listClassOfUse = value; OnPropertyChanged("ListClassOfUse"); } }
        List<DropDownListItem> listVehType;
        public List<DropDownListItem> ListVehType { get => listVehType; set { listVehType = value; OnPropertyChanged("ListVehType"); } }
        List<DropDownListItem> listColor;
        public List<DropDownListItem> ListColor { get => listColor; set { listColor = value; OnPropertyChanged("ListColor"); } }
        List<DropDownListItem> listVehModel;
        public List<DropDownListItem> ListVehModel { get => listVehModel; set { listVehModel = value; OnPropertyChanged("ListVehModel"); } }
        List<DropDownListItem> listVehMakeYear;
        public List<DropDownListItem> ListVehMakeYear { get => listVehMakeYear; set { listVehMakeYear = value; OnPropertyChanged("ListVehMakeYear"); } }
        List<DropDownListItem> listAssrNationality;
        public List<DropDownListItem> ListAssrNationality { get => listAssrNationality; set { listAssrNationality = value; OnPropertyChanged("ListAssrNationality"); } }
        List<DropDownListItem> listMobileCode;
        public List<DropDownListItem> ListMobileCode { get => listMobileCode; set { listMobileCode = value; OnPropertyChanged("ListMobileCode"); } }
        /// <summary>
        /// The arguments are stored before any command exists, so every handler reads the polUid
        /// given at construction.
        /// </summary>
        public SummaryViewModel(long pPolUid, string pGotoType, string pFlag)
        {
            try
            {
                this.pPolUid = pPolUid;
                this.pGotoType = pGotoType;
                this.pFlag = pFlag;

                // The commands are created once here. If the constructor throws before a line, the
                // properties from that line on stay null, and the bound controls get no command.
                BackButtonClickedCommand = new Command(ExecuteBackButtonClickedCommand);
                ViewInsuranceTappedCommand = new Command(ExecuteViewInsuranceTappedCommand);
                ViewVehicleTappedCommand = new Command(ExecuteViewVehicleTappedCommand);
                ViewDriverTappedCommand = new Command(ExecuteViewDriverTappedCommand);
                PayClickedCommand = new Command(ExecutePayClickedCommand);
                DownloadClickedCommand = new Command(ExecuteDownloadClickedCommand);
            }
            catch(Exception ex)
            {
                // The error is logged and not rethrown, so a construction fault still leaves a
                // usable but partial view model.
                ExecuteLogException(ex);
            }
        }
        ICommand backButtonClickedCommand;
        public ICommand BackButtonClickedCommand { get => backButtonClickedCommand; set { backButtonClickedCommand = value; OnPropertyChanged("BackButtonClickedCommand"); } }

        ICommand viewInsuranceTappedCommand;
        public ICommand ViewInsuranceTappedCommand { get => viewInsuranceTappedCommand; set { viewInsuranceTappedCommand = value; OnPropertyChanged("ViewInsuranceTappedCommand"); } }
        ICommand viewVehicleTappedCommand;
        public ICommand ViewVehicleTappedCommand { get => viewVehicleTappedCommand; set { viewVehicleTappedCommand = value; OnPropertyChanged("ViewVehicleTappedCommand"); } }
        ICommand viewDriverTappedCommand;
        public ICommand ViewDriverTappedCommand { get => viewDriverTappedCommand; set { viewDriverTappedCommand = value; OnPropertyChanged("ViewDriverTappedCommand"); } }
        ICommand payClickedCommand;
        public ICommand PayClickedCommand { get => payClickedCommand; set { payClickedCommand = value; OnPropertyChanged("PayClickedCommand"); } }
        ICommand downloadClickedCommand;
        public ICommand DownloadClickedCommand { get => downloadClickedCommand; set { downloadClickedCommand = value; OnPropertyChanged("DownloadClickedCommand"); } }

        private void ExecuteViewInsuranceTappedCommand()
        {
            try
            {
                // This toggles the Box flag. Trace from the defaults: the first tap sets Box true,
                // Stack false, IsOpen false and rotation 180. The second tap sets Box false, Stack
                // true, IsOpen true and rotation 0.
                ShowInsuranceDetailBox = ShowInsuranceDetailBox ? false : true;
                // These lines read the Box value just written, not the old one. Reordering them
                // would invert the Stack, IsOpen and rotation results.
                ShowInsuranceDetailStack = ShowInsuranceDetailBox ? false : true;
                IsOpenInsuranceDetails = ShowInsuranceDetailBox ? false : true;
                InsuranceDetailsDownArrowRotation = ShowInsuranceDetailBox ? 180 : 0;
            }
            catch(Exception ex)
            {
                ExecuteLogException(ex);
            }
        }

        private void ExecuteViewVehicleTappedCommand()
        {
            try
            {
                // Same toggle as the insurance section, applied to the vehicle flags. For example,
                // if Box was true, it becomes false, Stack and IsOpen become true and the rotation
                // becomes 0.
                ShowVehicleDetailBox = ShowVehicleDetailBox ? false : true;
                ShowVehicleDetailStack = ShowVehicleDetailBox ? false : true;
                IsOpenVehicleDetails = ShowVehicleDetailBox ? false : true;
                VehicleDetailsDownArrowRotation = ShowVehicleDetailBox ? 180 : 0;
            }
            catch (Exception ex)
            {
                ExecuteLogException(ex);
            }
        }

        private void ExecuteViewDriverTappedCommand()
        {
            try
            {
                // Same toggle pattern for the driver section. Box flips, and the other three
                // derive from its new value.
                ShowDriverDetailBox = ShowDriverDetailBox ? false : true;
                ShowDriverDetailStack = ShowDriverDetailBox ? false : true;
                IsOpenDriverDetails = ShowDriverDetailBox ? false : true;
                DriverDetailsDownArrowRotation = ShowDriverDetailBox ? 180 : 0;
            }
            catch (Exception ex)
            {
                ExecuteLogException(ex);
            }
        }

        /// <summary>
        /// The pay flow asks the customer to confirm, then requests a payment token, which opens
        /// the payment web page. Once that page is closed it confirms the payment with the returned
        /// payUid. Nothing is sent if the customer answers No.
        /// </summary>
        async void ExecutePayClickedCommand()
        {
            // This is declared outside the try so the catch and the queued lambda can both reach
            // the same dialog.
            IProgressDialog checkStatusDialog = null;
            try
            {
                // The dialog is shown before the confirmation alert, so the black mask sits behind
                // the alert while the customer decides.
                checkStatusDialog = UserDialogs.Instance.CreateProgressDialog();
                checkStatusDialog.MaskType = MaskType.Black;
                checkStatusDialog.Show();

                // The payment sequence runs inside a lambda queued on the main thread. The outer
                // method returns once the lambda is queued, so the outer catch only covers the
                // dialog setup before it.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The answer is true only when the customer picks the Yes label. Any other
                    // choice skips the payment calls and goes straight to Dismiss.
                    bool answer = await App.Current.MainPage.DisplayAlert(Strings.lblConfirmAlert, Strings.lblSkResetNo_AlertConfirmMessage, Strings.lblYes, Strings.lblNo);
                    if (answer == true)
                    {
                        // The dialog stays up for the payment sequence, hidden while the payment
                        // call and its page run, and is only closed by the Dismiss call after the
                        // calls finish.
                        checkStatusDialog.AutoHide = false;
                        checkStatusDialog.Title = Strings.iMsgpleaseWaitTitle;

                        // Hiding before the call keeps this dialog out of the way while
                        // ExecuteMakePaymentWebApi shows its own dialog and pushes the web page.
                        // Show brings it back, titled with the please-wait text, for the confirm
                        // step.
                        checkStatusDialog.Hide();
                        var objApiResult = await ExecuteMakePaymentWebApi(pPolUid);
                        checkStatusDialog.Show();
                        // A null result means the token request failed, the body was null or an
                        // exception was logged. In every such case no confirm call is made.
                        if (objApiResult != null)
                        {
                            // The payUid from the token response is the only value passed on to
                            // the confirm endpoint.
                            string payUid = objApiResult.payUid;
                            (int result, string message) = await ExecuteConfirmPaymentWebApi(payUid);
                        }
                    }

                    // This runs on both the Yes and No paths, after any confirm call has finished.
                    checkStatusDialog.Dismiss();
                });
            }
            catch (Exception ex)
            {
                // Dismisses the dialog if setup after its creation threw, then logs the exception.
                checkStatusDialog.Dismiss();
                ExecuteLogException(ex);
            }
        }

        async void ExecuteDownloadClickedCommand()
        {
            // Declared outside the try so the catch can dismiss the same dialog.
            IProgressDialog downloadDialog = null;
            try
            {
                downloadDialog = UserDialogs.Instance.CreateProgressDialog();
                downloadDialog.MaskType = MaskType.Black;
                downloadDialog.Title = Strings.iMsgpleaseWaitTitle;
                // With AutoHide off, the dialog stays up through every file and prompt below until
                // Dismiss is called.
                downloadDialog.AutoHide = false;
                downloadDialog.Show();

                // This call also pops this page and pushes a download page before it returns, so
                // the loop below runs after the summary page has left the navigation stack.
                var attachedFile = await ExecuteGetAttachedFileListWebApi(pPolUid);
                // A null list from a failed or thrown request, or an empty list, skips the
                // downloads and goes straight to Dismiss.
                if (attachedFile != null && attachedFile.Count > 0)
                {
                    foreach (var file in attachedFile)
                    {
                        // Each list entry is appended as-is to the relative download route, one
                        // GET per file, run in list order.
                        var obj = await HttpClientService.GetHttpClient().GetAsync($"WH_T2/DownloadFile/" + file);
                        // The response body is a JSON string holding a path. That path is shown in
                        // the message and handed to the helper for the actual download.
                        var path = JsonConvert.DeserializeObject<string>(await obj.Content.ReadAsStringAsync());

                        FileHelper helper = new FileHelper();

                        // The device's default download folder is the target for every file in the
                        // loop.
                        var dlPath = PlatformHelper.GetDefaultDownloadPath();

                        // The returned local path is what the Open choice below uses. A null or
                        // empty value leaves nothing to open.
                        var downloadPath = helper.DownloadDORVARIOFile(path, dlPath);

                        // One prompt appears per file. The loop waits on each before requesting
                        // the next file, so three files mean three prompts in turn.
                        var actionResult = await UserDialogs.Instance.ConfirmAsync("File downloaded successfully : " + path, "Info", Strings.lblOpen, Strings.btnCancel);
                        if (actionResult == true)
                        {
                            if (!string.IsNullOrEmpty(downloadPath))
                            {
                                // OpenFile reports whether the platform could open the file, and
                                // false leads to the error alert.
                                bool canOpen = PlatformHelper.OpenFile(downloadPath);

                                if (!canOpen)
                                    await UserDialogs.Instance.AlertAsync(Strings.msgCannotOpenFile, Strings.lblError, Strings.lblOk);
                            }
                        }
                    }

                }

                // Reached after all files, or at once when the list was empty.
                downloadDialog.Dismiss();
            }
            catch (Exception ex)
            {
                // Dismisses the dialog if anything in the loop threw, then logs; files already
                // saved stay where they are.
                downloadDialog.Dismiss();
                ExecuteLogException(ex);
            }
        }

        async void ExecuteBackButtonClickedCommand()
        {
            try
            {
                // A debug entry is written before navigating, so the log shows the back tap even
                // if the pop fails.
                ApplicationLogTypeEnum logType = ApplicationLogTypeEnum.Debug;
                string message = "Entered into BackButtonClickedCommand in SummaryViewModel";
                ExecuteLog(logType, message);
                // Pops this page with animation from the main page's navigation stack.
                await Application.Current.MainPage.Navigation.PopAsync(true);
            }
            catch (Exception ex)
            {
                ExecuteLogException(ex);
            }
        }

        #region APIs

        /// <summary>
        /// Posts the confirmation for a payUid and, if the server returns a non-null string,
        /// replaces the whole app main page with a status page built from it.
        /// </summary>
        async Task<(int result, string message)> ExecuteConfirmPaymentWebApi(string payUid)
        {
            IProgressDialog confirmPayDialog = null;
            try
            {
                confirmPayDialog = UserDialogs.Instance.CreateProgressDialog();
                confirmPayDialog.MaskType = MaskType.Black;
                confirmPayDialog.Title = Strings.iMsgpleaseWaitTitle;
                confirmPayDialog.AutoHide = false;
                confirmPayDialog.Show();

                // The payUid is appended to the route with no body. A null payUid is concatenated
                // as an empty segment.
                var response = await HttpClientService.GetHttpClient().PostAsync($"WH_T7/MobConfirmPayment/true/" + payUid, null);

                if (response.IsSuccessStatusCode)
                {
                    // The body is read as a JSON string. A JSON null gives a null string, and then
                    // the current page stays.
                    string returnResult = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());
                    if (returnResult != null)
                    {
                        var redirectPage = new PayStatusPage(returnResult);
                        // Assigning MainPage swaps the root instead of pushing, so the prior
                        // navigation stack is no longer shown.
                        App.Current.MainPage = redirectPage;
                    }
                }

                confirmPayDialog.Dismiss();
                // Both the success and exception paths return (0, empty), so the tuple never tells
                // the caller what happened; the outcome is only visible through the page switch.
                return (result: 0, message: "");
            }
            catch (Exception ex)
            {
                // Dismisses the dialog when the request or the page switch threw, then logs and
                // returns the same default tuple.
                confirmPayDialog.Dismiss();
                ExecuteLogException(ex);
                return (result: 0, message: "");
            }
        }
        /// <summary>
        /// This asks the server to start a payment for the policy. On success it opens the payment
        /// web page and, once the page is closed, returns a copy of the token response. It returns
        /// null when the status is not success, when the body deserializes to null, or when an
        /// exception is thrown.
        /// </summary>
        async Task<PaymentTokenResponse> ExecuteMakePaymentWebApi(long polUid)
        {
            IProgressDialog makePaymentDialog = null;
            try
            {
                makePaymentDialog = UserDialogs.Instance.CreateProgressDialog();
                makePaymentDialog.MaskType = MaskType.Black;
                makePaymentDialog.Title = Strings.iMsgpleaseWaitTitle;
                makePaymentDialog.AutoHide = false;
                makePaymentDialog.Show();

                // This stays null unless the status is success and the body deserializes to a
                // non-null object, which is what makes the null return in the summary hold.
                PaymentTokenResponse payModel = null;
                // The request carries the policy uid plus the application's success and ok
                // constants in its result and message fields.
                ReqPaymentProcess objReqPaymentProcess = new ReqPaymentProcess
                {
                    polUid = polUid,
                    result = ApplicationConstants.Success,
                    message = ApplicationConstants.Ok,
                };

                // The serialized request is placed in the jsonStr query parameter of a bodiless
                // POST, not in the request body.
                var paramJson = objReqPaymentProcess.JsonSerialize();

                var response = await HttpClientService.GetHttpClient().PostAsync($"payment/execute?jsonStr=" + paramJson, null);

                if (response.IsSuccessStatusCode)
                {
                    var json = await response.Content.ReadAsStringAsync();
                    // Newtonsoft returns null for a body of JSON null, which falls through to
                    // return null with no page pushed.
                    var returnResult = JsonConvert.DeserializeObject<PaymentTokenResponse>(json);
                    if (returnResult != null)
                    {
                        // Every field is copied into a fresh instance, so the returned object is
                        // separate from the deserialized one.
                        payModel = new PaymentTokenResponse()
                        {
                            pUid = returnResult.pUid,
                            aKey = returnResult.aKey,
                            threeDsToken = returnResult.threeDsToken,
                            rToken = returnResult.rToken,
                            transactionDetail = returnResult.transactionDetail,
                            livePaymentKey = returnResult.livePaymentKey,
                            sToken = returnResult.sToken,
                            payUid = returnResult.payUid,
                            amount = returnResult.amount,
                            totalTransAmount = returnResult.totalTransAmount,
                            description = returnResult.description,
                            payStatus = returnResult.payStatus,
                            usrUid = returnResult.usrUid,
                            payMethod = returnResult.payMethod,
                            instarecBool = returnResult.instarecBool,
                            instarecType = returnResult.instarecType,
                            payType = returnResult.payType,
                            apiClient = returnResult.apiClient,
                            apiName = returnResult.apiName,
                            apiPass = returnResult.apiPass,
                            result = returnResult.result,
                            message = returnResult.message,
                        };
                        // The threeDsToken value is what the web page receives as its address,
                        // together with the payUid.
                        var redirectUrl = returnResult.threeDsToken;

                        var redirectPage = new IxtaDex.Pages.OpenWebsitePage(redirectUrl, payModel.payUid);
                        // The page is pushed on top of this one, and this method returns once the
                        // customer has closed it, so the confirm call in the pay flow follows the
                        // payment. The dialogs are hidden while the page is open.
                        var pageClosed = new TaskCompletionSource<bool>();
                        // TrySetResult is used because Disappearing can fire more than once. A
                        // second call just returns false, where SetResult would throw on an
                        // already completed task.
                        redirectPage.Disappearing += (s, e) => pageClosed.TrySetResult(true);
                        await Application.Current.MainPage.Navigation.PushAsync(redirectPage);
                        // The dialog is only hidden here. Dismiss after the page closes is what
                        // finally removes it.
                        makePaymentDialog.Hide();
                        await pageClosed.Task;
                    }
                }

                // Reached after the web page closes, or directly when the status or body check
                // fails.
                makePaymentDialog.Dismiss();
                return payModel;
            }
            catch (Exception ex)
            {
                makePaymentDialog.Dismiss();
                ExecuteLogException(ex);
                // Any exception, including one from the push or the wait, yields null, so the pay
                // flow skips the confirm call.
                return null;
            }
        }

        /// <summary>
        /// Fetches the list of attachment names for the policy and, on a success status, swaps this
        /// page for a download page built from that list before returning it.
        /// </summary>
        async Task<List<String>> ExecuteGetAttachedFileListWebApi(long pPolUid)
        {
            IProgressDialog checkStatusDialog = null;
            try
            {
                checkStatusDialog = UserDialogs.Instance.CreateProgressDialog();
                checkStatusDialog.MaskType = MaskType.Black;
                checkStatusDialog.Title = Strings.iMsgpleaseWaitTitle;
                checkStatusDialog.AutoHide = false;
                checkStatusDialog.Show();

                // The policy uid goes in as a path segment, followed by a fixed false segment.
                var response = await HttpClientService.GetHttpClient().GetAsync($"WH_T7/MobGetAttachPdf/" + pPolUid.ToString() + "/false");

                if (response.IsSuccessStatusCode)
                {
                    var responseString = await response.Content.ReadAsStringAsync();
                    // A body of JSON null gives a null list here. The download page is still built
                    // and navigated to with that null.
                    var responseData = JsonConvert.DeserializeObject<List<String>>(responseString);

                    var redirectPage = new IxtaDex.Pages.PageDownload(responseData);
                    // The pop removes this summary page first, and then the download page is
                    // pushed, so going back from it skips the summary.
                    await Application.Current.MainPage.Navigation.PopAsync(true);
                    await Application.Current.MainPage.Navigation.PushAsync(redirectPage, true);
                    checkStatusDialog.Dismiss();
                    return responseData;
                }

                // A non-success status returns null without navigating, so the caller skips all
                // downloads.
                checkStatusDialog.Dismiss();
                return null;
            }
            catch (Exception ex)
            {
                checkStatusDialog.Dismiss();
                ExecuteLogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads the policy type dropdown items through the data service, under a progress dialog.
        /// </summary>
        public async Task<ApiResponse<List<DropDownListItem>>> ExecutePolicyTypesWebApi()
        {
            IProgressDialog checkStatusDialog = null;
            try
            {
                checkStatusDialog = UserDialogs.Instance.CreateProgressDialog();
                checkStatusDialog.MaskType = MaskType.Black;
                checkStatusDialog.Title = Strings.iMsgpleaseWaitTitle;
                checkStatusDialog.AutoHide = false;
                checkStatusDialog.Show();

                // The call is keyed by the current user's userUid, and its ApiResponse is returned
                // unchanged.
                var polType = await _dataService.ExecutePolicyTypesWebApi(objUser.userUid);

                checkStatusDialog.Dismiss();
                return polType;
            }
            catch (Exception ex)
            {
                // On any exception the dialog is dismissed, the error is logged and null is
                // returned, so callers must handle a null response.
                checkStatusDialog.Dismiss();
                ExecuteLogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Loads the period type dropdown items the same way as the policy types.
        /// </summary>
        public async Task<ApiResponse<List<DropDownListItem>>> ExecutePeriodTypesWebApi()
        {
            IProgressDialog checkStatusDialog = null;
            try
            {
                checkStatusDialog = UserDialogs.Instance.CreateProgressDialog();
                checkStatusDialog.MaskType = MaskType.Black;
                checkStatusDialog.Title = Strings.iMsgpleaseWaitTitle;
                checkStatusDialog.AutoHide = false;
                checkStatusDialog.Show();

                // The call is keyed by the same userUid. On failure the catch below returns null
                // after dismissing and logging.
                var perType = await _dataService.ExecutePeriodTypesWebApi(objUser.userUid);

                checkStatusDialog.Dismiss();
                return perType;
            }
            catch (Exception ex)
            {
                checkStatusDialog.Dismiss();
                ExecuteLogException(ex);
                return null;
            }
        }
        #endregion
    }
}
