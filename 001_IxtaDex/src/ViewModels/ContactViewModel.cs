/*
 * Backs a contact screen. Bindable properties, each stored through SetProperty, hold contact
 * details, links and page-state flags. Commands built in the constructor pass their parameter to
 * private handlers. Those handlers do one of three things: show a number in an alert, open a
 * WhatsApp chat, or open a link with the Xamarin.Essentials launcher. TapContactUs sends a tapped
 * value to the same handlers by a label string, running on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Input;
using IxtaDex.Shared.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public class ContactViewModel : BaseViewModel
    {
        private bool _showList;

        private List<MobmDivision> _aboutList;

        private MobmDivision _about;

        private bool _pageLoaded;

        private string _phoneNumberOne;

        private string _whatsapp;

        private string _website;

        private string _faceBook;

        private string _twitter;

        private string _instagram;

        private string _phoneNumberRsa;

        private string _phoneNumberRac;

        public bool ShowList
        {
            get { return _showList; }
            set
            {
                SetProperty(ref _showList, value);
            }
        }

        public List<MobmDivision> AboutList
        {
            get { return _aboutList; }
            set
            {
                SetProperty(ref _aboutList, value);
            }
        }

        public MobmDivision About
        {
            get { return _about; }
            set
            {
                SetProperty(ref _about, value);
            }
        }

        public bool PageLoaded
        {
            get { return _pageLoaded; }
            set
            {
                SetProperty(ref _pageLoaded, value);
            }
        }
        public string PhoneNumberOne
        {
            get { return _phoneNumberOne; }
            set
            {
                SetProperty(ref _phoneNumberOne, value);
            }
        }

        public string Whatsapp
        {
            get { return _whatsapp; }
            set
            {
                SetProperty(ref _whatsapp, value);
            }
        }

        public string Website
        {
            get { return _website; }
            set
            {
                SetProperty(ref _website, value);
            }
        }

        public string FaceBook
        {
            get { return _faceBook; }
            set
            {
                SetProperty(ref _faceBook, value);
            }
        }

        public string Twitter
        {
            get { return _twitter; }
            set
            {
                SetProperty(ref _twitter, value);
            }
        }

        public string Instagram
        {
            get { return _instagram; }
            set
            {
                SetProperty(ref _instagram, value);
            }
        }

        public string PhoneNumberRsa
        {
            get { return _phoneNumberRsa; }
            set
            {
                SetProperty(ref _phoneNumberRsa, value);
            }
        }

        public string PhoneNumberRac
        {
            get { return _phoneNumberRac; }
            set
            {
                SetProperty(ref _phoneNumberRac, value);
            }
        }
        /// <summary>
        /// Every command casts its parameter with "as string", so a non-string parameter reaches
        /// its handler as null. The PhoneNumberRac property has no command of its own here.
        /// </summary>
        public ContactViewModel()
        {
            PhoneNumberOneClickedCommand = new Command(param => ExecutePhoneNumberOneClickedCommand(param as string));
            WhatsappClickedCommand = new Command(param => ExecuteWhatsappClickedCommand(param as string));
            WebsiteClickedCommand = new Command(param => ExecuteWebsiteClickedCommand(param as string));
            FaceBookClickedCommand = new Command(param => ExecuteFaceBookClickedCommand(param as string));
            TwitterClickedCommand = new Command(param => ExecuteTwitterClickedCommand(param as string));
            InstagramClickedCommand = new Command(param => ExecuteInstagramClickedCommand(param as string));
            PhoneNumberRsaClickedCommand = new Command(param => ExecutePhoneNumberRsaClickedCommand(param as string));
        }

        public ICommand PhoneNumberOneClickedCommand { get; protected set; }

        public ICommand WhatsappClickedCommand { get; protected set; }

        public ICommand WebsiteClickedCommand { get; protected set; }

        public ICommand FaceBookClickedCommand { get; protected set; }

        public ICommand TwitterClickedCommand { get; protected set; }

        public ICommand InstagramClickedCommand { get; protected set; }

        public ICommand PhoneNumberRsaClickedCommand { get; protected set; }

        /// <summary>
        /// The alert has a null title, so the number itself is the message, with one "Accept"
        /// button. Application.Current.MainPage must already be set when the command runs.
        /// </summary>
        private async void ExecutePhoneNumberOneClickedCommand(string param)
        {
            await Application.Current.MainPage.DisplayAlert(null, param, "Accept");
        }
        /// <summary>
        /// Numbers without a leading "+" are given the +27 country code after their leading zeros
        /// are trimmed: "0821234567" becomes "+27821234567", and "821234567" gets the same result.
        /// A value already starting with "+" passes through unchanged. The parameter must be
        /// non-null, because StartsWith is called on it directly.
        /// </summary>
        private async void ExecuteWhatsappClickedCommand(string param)
        {
            if (param.StartsWith("+") == false)
                param = $"+27{param.TrimStart('0')}";
            await Xamarin.Forms.OpenWhatsApp.Launcher.Default.OpenWhatsappChatWithoutContact(param);

        }
        /// <summary>
        /// new Uri needs an absolute URI string, for example one with an http or https scheme. A
        /// relative or malformed value throws UriFormatException before the launcher is reached.
        /// The Facebook, Twitter and Instagram handlers below behave the same way.
        /// </summary>
        private async void ExecuteWebsiteClickedCommand(string param)
        {
            await Launcher.OpenAsync(new Uri(param));
        }
        private async void ExecuteFaceBookClickedCommand(string param)
        {
            await Launcher.OpenAsync(new Uri(param));
        }
        private async void ExecuteTwitterClickedCommand(string param)
        {
            await Launcher.OpenAsync(new Uri(param));
        }
        private async void ExecuteInstagramClickedCommand(string param)
        {
            await Launcher.OpenAsync(new Uri(param));
        }
        private async void ExecutePhoneNumberRsaClickedCommand(string param)
        {
            await Application.Current.MainPage.DisplayAlert(null, param, "Accept");
        }
        /// <summary>
        /// This opens the URL synchronously through Device.OpenUri, not through the Essentials
        /// launcher. The URL has the same absolute-URI requirement as the link handlers.
        /// </summary>
        public void OpenMapInWeb(string url)
        {
            Device.OpenUri(new Uri(url));
        }

        /// <summary>
        /// This is for callers that pass a label instead of going through a bound command. The
        /// label must match exactly and with the same case. "Whatsapp", "Facebook", "Instagram" and
        /// "Website" pick their handlers; any other label, including a phone entry, falls through
        /// to the alert. The handlers are async void and are not awaited, so
        /// InvokeOnMainThreadAsync completes once the chosen handler reaches its first await, not
        /// when the alert closes or the launch finishes.
        /// </summary>
        public async void TapContactUs(string value, string parameter)
        {
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                if (parameter == "Whatsapp")
                    ExecuteWhatsappClickedCommand(value);
                else if (parameter == "Facebook")
                    ExecuteFaceBookClickedCommand(value);
                else if (parameter == "Instagram")
                    ExecuteInstagramClickedCommand(value);
                else if (parameter == "Website")
                    ExecuteWebsiteClickedCommand(value);
                else
                    ExecutePhoneNumberOneClickedCommand(value);
            });
        }
    }
}
