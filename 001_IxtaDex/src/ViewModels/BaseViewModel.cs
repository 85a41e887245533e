/*
 * Supplies the shared view-model base: property-change notification, a toast helper, a JSON POST
 * helper and a device-location lookup that fills bindable address properties. Bindable setters go
 * through SetProperty, paired with OnPropertyChanged to raise PropertyChanged for data binding.
 * The Mob address properties hold values only after GetLocation has been awaited; the MobProv
 * contact properties are filled from outside and read by derived view models such as
 * CertificateViewModel.
 */
using Acr.UserDialogs;
using IxtaDex.Shared.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IxtaDex.ViewModels
{
    public partial class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Marks whether a screen creates, edits or only displays a record; CurrTransMode starts at
        /// New.
        /// </summary>
        public enum TransactionMode
        {
            New = 0,
            Edit = 1,
            View = 2
        };

        bool isBusy;
        string title;
        TransactionMode currTransMode = TransactionMode.New;
        /// <summary>
        /// ExecutePOSTAsync replaces this with a new HttpClient on every call, so headers set for
        /// one request never carry into the next.
        /// </summary>
        protected HttpClient _httpClient;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Holds one entry per placemark from the last GetLocation call; every entry carries the
        /// same latitude and longitude from the single position fix.
        /// </summary>
        List<MobmLocation> lstLocation;
        string mobAdminArea, mobCountryCode, mobCountryName, mobLocality, mobPostalCode, mobSubLocality;
        bool switchLang = false;

        string _mobProvName, _mobProvAddress, _mobProvContact, _mobProvEmail, _mobProvDirectCall;


        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Unlike IsBusy and Title, this setter writes the field directly, so a change raises no
        /// PropertyChanged and bound views won't refresh from it.
        /// </summary>
        public TransactionMode CurrTransMode { get => currTransMode; set => currTransMode = value; }

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name, so a property setter
        /// can call this with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public BaseViewModel()
        {
        }

        /// <summary>
        /// Shows a bottom-aligned gray toast with white text; pDuration is in milliseconds, so the
        /// default keeps it up for 2.5 seconds.
        /// </summary>
        protected void Toast(string pMessage, int pDuration = 2500)
        {
            UserDialogs.Instance.Toast(new ToastConfig(pMessage)
            {
                Position = ToastPosition.Bottom,
                BackgroundColor = System.Drawing.Color.Gray,
                MessageTextColor = System.Drawing.Color.White,
                Duration = TimeSpan.FromMilliseconds(pDuration)
            }
            );
        }

        /// <summary>
        /// Serializes objReqObject to a UTF-8 JSON body, posts it to pUrl with JwToken as the
        /// Authorization credential, and deserializes the response body into TResult on a
        /// thread-pool task.
        /// </summary>
        async Task<TResult> ExecutePOSTAsync<TRequest, TResult>(string JwToken, string PlatForm, string pUrl,
                                                                     TRequest objReqObject)
        {
            var json = JsonConvert.SerializeObject(objReqObject);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            _httpClient = new HttpClient();
            // The comparison is exact and case-sensitive: only "Android" gets the Android scheme,
            // while any other value, including null or "android", sends the token under the iOS
            // scheme.
            if (PlatForm == "Android")
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Android", JwToken);
            else
                _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("iOS", JwToken);

            HttpResponseMessage vResponse = await _httpClient.PostAsync(pUrl, content);
            var jsonResult = await vResponse.Content.ReadAsStringAsync();
            var vResMsg = await Task.Run(() =>
                JsonConvert.DeserializeObject<TResult>(jsonResult));
            return vResMsg;
        }

        /// <summary>
        /// Takes one position fix, reverse-geocodes it into placemarks, and exposes the first
        /// placemark's address fields through the bindable Mob properties.
        /// </summary>
        public async Task GetLocation()
        {
            var vLocation = await Geolocation.GetLocationAsync();
            var vPlacemark = await Geocoding.GetPlacemarksAsync(vLocation.Latitude, vLocation.Longitude);

            #region 20211002
            lstLocation = new List<MobmLocation>();

            foreach (var vPlace in vPlacemark)
            {
                MobmLocation objLoc = new MobmLocation();

                objLoc.MobAdminArea = vPlace.AdminArea;
                objLoc.MobCountryCode = vPlace.CountryCode;
                objLoc.MobCountryName = vPlace.CountryName;
                objLoc.MobLocality = vPlace.Locality;
                objLoc.MobPostalCode = vPlace.PostalCode;
                objLoc.MobSubLocality = vPlace.SubLocality;
                objLoc.MobLatitude = vLocation.Latitude;
                objLoc.MobLongitude = vLocation.Longitude;

                lstLocation.Add(objLoc);
            }

            // Only the first placemark feeds the bindable properties; any others stay only in
            // lstLocation.
            MobAdminArea = lstLocation[0].MobAdminArea;
            MobCountryCode = lstLocation[0].MobCountryCode;
            MobCountryName = lstLocation[0].MobCountryName;
            MobLocality = lstLocation[0].MobLocality;
            MobPostalCode = lstLocation[0].MobPostalCode;
            MobSubLocality = lstLocation[0].MobSubLocality;
            #endregion
        }

        #region 20201003

        public string MobAdminArea { get => mobAdminArea; set => SetProperty(ref mobAdminArea, value); }
        public string MobCountryCode { get => mobCountryCode; set => SetProperty(ref mobCountryCode, value); }
        public string MobCountryName { get => mobCountryName; set => SetProperty(ref mobCountryName, value); }
        public string MobLocality { get => mobLocality; set => SetProperty(ref mobLocality, value); }
        public string MobPostalCode { get => mobPostalCode; set => SetProperty(ref mobPostalCode, value); }
        public string MobSubLocality { get => mobSubLocality; set => SetProperty(ref mobSubLocality, value); }
        public bool SwitchLang { get => switchLang; set => SetProperty(ref switchLang, value); }
        public string MobProvName { get => _mobProvName; set => SetProperty(ref _mobProvName, value); }
        public string MobProvAddress { get => _mobProvAddress; set => SetProperty(ref _mobProvAddress, value); }
        public string MobProvContact { get => _mobProvContact; set => SetProperty(ref _mobProvContact, value); }
        public string MobProvEmail { get => _mobProvEmail; set => SetProperty(ref _mobProvEmail, value); }
        public string MobProvDirectCall { get => _mobProvDirectCall; set => SetProperty(ref _mobProvDirectCall, value); }
        #endregion
    }
}
