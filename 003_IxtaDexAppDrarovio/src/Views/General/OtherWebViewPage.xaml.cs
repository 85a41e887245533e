/*
 * Shows a web page in a WebView and checks each navigation for the payment callback URL or the
 * payment cancel URL from AppConstant. When the URL contains one of them, the text left after
 * removing that URL is read as a numeric id. The view model that matches the line code given to
 * the constructor is then loaded through a fixed sequence of async calls. The matching summary
 * page is pushed on the main page's navigation stack. The callback path loads with "P" and pushes
 * a policy summary page, while the cancel path loads with "Q" and pushes a summary page.
 */
using IxtaDex.App.Drarovio.ViewModels;
using IxtaDex.App.Drarovio.Views.Transactions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxtaDex.App.Drarovio.Views.General
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherWebViewPage : ContentPage
    {
        /// <summary>
        /// Line code set at construction and compared with "10", "20", "30", "40" and "50" to pick
        /// the view model and page.
        /// </summary>
        string _lobCode;
        /// <summary>
        /// Id used only by the callback branches for codes "40" and "50"; it stays 0 when the
        /// two-argument constructor is used.
        /// </summary>
        long _Poluid;

        /// <summary>
        /// Loads pUrl into the web view and subscribes the navigation handler, leaving _Poluid at
        /// its default 0.
        /// </summary>
        public OtherWebViewPage(string pUrl,string plobcode)
        {
            InitializeComponent();
            _lobCode = plobcode;            
            wvLoadWindow.Source = pUrl;
            
            NavigationPage.SetHasBackButton(this, false);

            // Each Navigating event from the web view, including a move to either payment URL,
            // goes through the handler below.
            wvLoadWindow.Navigating += WvLogin_Navigating;
        }

        /// <summary>
        /// Same as the two-argument constructor, but also stores poluid for the travel and domestic
        /// callback branches.
        /// </summary>
        public OtherWebViewPage(string pUrl, string plobcode,long poluid)
        {
            InitializeComponent();
            _lobCode = plobcode;
            _Poluid = poluid;
            wvLoadWindow.Source = pUrl;

            NavigationPage.SetHasBackButton(this, false);

            wvLoadWindow.Navigating += WvLogin_Navigating;
        }
        /// <summary>
        /// Both URL checks run on every navigation and do not depend on each other, so a URL
        /// containing both strings runs both blocks. The web view's own navigation is not cancelled
        /// here.
        /// </summary>
        private async void WvLogin_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.Contains(Models.AppConstant.PaymentCallbackURL))
            {
                // Replace removes every occurrence of the callback URL and keeps the rest. For
                // example, the callback URL followed by "1024" gives "1024". Any text before or
                // after the callback URL also stays in the result.
                string _qno = e.Url.Replace(Models.AppConstant.PaymentCallbackURL, "");

                if (!string.IsNullOrEmpty(_qno))
                {
                    // A remainder that is not a whole number makes ToInt64 throw here, before any
                    // line-code branch runs.
                    long polid = System.Convert.ToInt64(_qno);

                    if (_lobCode == "10")
                    {
                        var objSummaryViewModel = new TransMotorSummaryViewModel();
                        // Each step is awaited so the view model is fully loaded before the page
                        // is pushed. A failure in any step means no page is pushed.
                        try
                        {
                            await Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(polid, "P"); });
                            await Task.Run(async () => { await objSummaryViewModel.OnLoadAsyncPolicyCore(polid); });
                            await Task.Run(async () => { await objSummaryViewModel.PolicyDueforRenewal(polid); });
                            Application.Current.MainPage.Navigation.PushAsync(new MotorPolicySummaryPage(objSummaryViewModel));
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // Runs the same three awaited steps as code "10" but has no try, so an
                    // exception from any step ends the handler before the push.
                    if (_lobCode == "30")
                    {
                        var objSummaryViewModel = new TransHomeSummaryViewModel();
                        await Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(polid, "P"); });
                        await Task.Run(async () => { await objSummaryViewModel.OnLoadAsyncPolicyCore(polid); });
                        await Task.Run(async () => { await objSummaryViewModel.PolicyDueforRenewal(polid); });
                        Application.Current.MainPage.Navigation.PushAsync(new HomePolicySummaryPage(objSummaryViewModel));
                    }

                    if (_lobCode == "20")
                    {
                        var objSummaryViewModel = new PleasureBoatSummaryViewModel();
                        await Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(polid, "P"); });
                        await Task.Run(async () => { await objSummaryViewModel.OnLoadAsyncPolicyCore(polid); });
                        await Task.Run(async () => { await objSummaryViewModel.PolicyDueforRenewal(polid); });
                        Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatPolicySummaryPage(objSummaryViewModel));
                    }
                }

                // This check sits outside the empty-remainder check. Codes "40" and "50" therefore
                // push a page even when the URL carries no id, and they use _Poluid instead of the
                // parsed value.
                if (_lobCode == "40")
                {
                    var objSummaryViewModel = new TransTravelSummaryViewModel();
                    await Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(_Poluid, "P"); });
                    // Only two steps run here: OnLoadAsync takes the place of the core and renewal
                    // calls used for the other codes.
                    await Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(_Poluid); });

                    Application.Current.MainPage.Navigation.PushAsync(new TravelPolicySummaryPage(objSummaryViewModel));
                }

                if (_lobCode == "50")
                {
                    var objSummaryViewModel = new TransDomesticSummaryViewModel();
                    await Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(_Poluid, "P"); });
                    await Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(_Poluid); });
                    Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersPolicySummaryPage(objSummaryViewModel));
                }
            }

            if (e.Url.Contains(Models.AppConstant.PaymentCancelbackURL))
            {
                // Strips the cancel URL the same way as the callback path, and the remainder
                // becomes the id passed with "Q".
                string _qno = e.Url.Replace(Models.AppConstant.PaymentCancelbackURL, "");

                if (!string.IsNullOrEmpty(_qno))
                {
                    long qouid = System.Convert.ToInt64(_qno);

                    if (_lobCode == "10")
                    {
                        var objSummaryViewModel = new TransMotorSummaryViewModel();
                        // Each step runs on the thread pool, and Wait blocks the handler's thread
                        // until it ends, so the steps complete in order. A failure surfaces from
                        // Wait as an AggregateException.
                        Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(qouid, "Q"); }).Wait();
                        Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(qouid); }).Wait();
                        // Only the motor cancel path adds the button-visibility load before
                        // pushing MotorSummaryPage.
                        Task.Run(async () => { await objSummaryViewModel.OnLoadBtnVisibilityAsync(qouid); }).Wait();
                        Application.Current.MainPage.Navigation.PushAsync(new MotorSummaryPage(objSummaryViewModel));
                    }

                    if (_lobCode == "30")
                    {
                        var objSummaryViewModel = new TransHomeSummaryViewModel();
                        Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(qouid, "Q"); }).Wait();
                        Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(qouid); }).Wait();
                        Application.Current.MainPage.Navigation.PushAsync(new HomeSummaryPage(objSummaryViewModel));
                    }

                    // On the cancel path, codes "50" and "40" use the id from the URL and not
                    // _Poluid.
                    if (_lobCode == "50")
                    {
                        var objSummaryViewModel = new TransDomesticSummaryViewModel();
                        Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(qouid, "Q"); }).Wait();
                        Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(qouid); }).Wait();
                        Application.Current.MainPage.Navigation.PushAsync(new DomesticWorkersSummaryPage(objSummaryViewModel));
                    }

                    if (_lobCode == "20")
                    {
                        var objSummaryViewModel = new PleasureBoatSummaryViewModel();
                        Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(qouid, "Q"); }).Wait();
                        Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(qouid); }).Wait();
                        Application.Current.MainPage.Navigation.PushAsync(new PleasureBoatSummaryPage(objSummaryViewModel));
                    }

                    if (_lobCode == "40")
                    {
                        var objSummaryViewModel = new TransTravelSummaryViewModel();
                        Task.Run(async () => { return await objSummaryViewModel.FetchPolicyDetails(qouid, "Q"); }).Wait();                        
                        Task.Run(async () => { await objSummaryViewModel.OnLoadAsync(qouid); }).Wait();
                        Application.Current.MainPage.Navigation.PushAsync(new TravelSummaryPage(objSummaryViewModel));
                    }
                }
            }
        }
    }
}
