/*
 * Shared base for view models. It raises property-change notifications, reads the user name and
 * language from Session, and switches the UI between an English (en-US) and an Arabic (ar-QA)
 * culture. The constructor runs in a fixed order. It first sets the resource culture, then builds
 * the language command, then an HttpClient for the API with gzip and the session token. Last, it
 * subscribes to connectivity changes. Dialog, toast and loader helpers wrap UserDialogs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using static IxtaDex.App.Drarovio.Localization.AppResources;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public  event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given, so a
        /// setter can call OnPropertyChanged() bare.
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string name = "")
        {
            // The event is null until a binding subscribes, so raising it without this check would
            // throw.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public string UserName
        {          
            get { return Session.UserName; }
        }


        protected bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set {
                isBusy = value;
            }
        }


        protected FlowDirection custFlowDir;
        public FlowDirection CustFlowDir
        {
            set
            {
                OnPropertyChanged("CustFlowDir");
                
            }

            get
            {
                // Only the exact value "ENG" gives left-to-right; "BL", null or any other value
                // gives right-to-left.
                if (Session.Language == "ENG")
                    return FlowDirection.LeftToRight;
                else
                    return FlowDirection.RightToLeft;
            }
        }

        public bool IsConnected { get; set; }

        protected HttpClient _httpClient;

        public BaseViewModel()
        {
            // Any language other than "ENG" sets the generated resources to ar-QA, so localized
            // strings load in Arabic from the start.
            if (Session.Language != "ENG")
                Localization.AppResources.Culture = new CultureInfo("ar-QA");

            LoadLanguage();

            CmdChangeLang = new Command(() =>
            {
                // Toggle: "ENG" becomes "BL", and every other value becomes "ENG".
                if (Session.Language == "ENG")
                    Session.Language = "BL";
                else
                    Session.Language = "ENG";

                // This reads the language after the toggle and sets both the resource manager and
                // the thread UI culture to match.
                if (Session.Language == "ENG")
                {
                    LocalizationResourceManager.Instance.SetCulture(CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");
                }
                else
                {
                    LocalizationResourceManager.Instance.SetCulture(CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA"));
                    Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfoByIetfLanguageTag("ar-QA");
                }

                // Bound views re-read the CustFlowDir getter, which now reflects the new
                // Session.Language.
                OnPropertyChanged("CustFlowDir");
            });



            // Each view model builds its own client, and relative request paths resolve against
            // the configured API base address.
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(Models.AppConstant.ApiBaseUrl),
            };
            _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));

            // Only NetworkAccess.Internet counts as connected, so constrained, local or no access
            // all give false.
            IsConnected = Connectivity.NetworkAccess.Equals(NetworkAccess.Internet);
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            // The token is read once here and used as the whole Authorization value. A token
            // stored in Session later does not reach this client.
            if (!string.IsNullOrWhiteSpace(Session.ApiAuthToken))
            {
                _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue($"{Session.ApiAuthToken}");
            }


        }


        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsConnected = e.NetworkAccess.Equals(NetworkAccess.Internet);
        }

        // Alert Dialog
        protected void ShowAlert(string pMessage)
        {
            try
            {
                UserDialogs.Instance.Alert(pMessage);
            }
            catch (Exception ex)
            {
            }
        }

        protected void Toast(string pMessage, int pDuration = 3000)
        {
            try
            {
                // The Forms color is cast to System.Drawing.Color for ToastConfig; the duration is
                // in milliseconds (3000 = 3 seconds).
                UserDialogs.Instance.Toast(new ToastConfig(pMessage).SetDuration(pDuration).SetBackgroundColor((System.Drawing.Color)Xamarin.Forms.Color.DimGray));
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Pair each call with HideLoader, or the loading overlay stays on screen.
        /// </summary>
        protected void ShowLoader()
        {
            UserDialogs.Instance.Loading();
        }

        protected void HideLoader()
        {
            UserDialogs.Instance.HideLoading();
        }

        public ICommand CmdChangeLang { get; set; }

        private void LoadLanguage()
        {
        }

    }
}
