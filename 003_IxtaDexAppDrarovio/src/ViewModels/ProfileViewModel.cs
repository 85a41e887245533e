/*
 * Loads the signed-in user's profile for editing and posts the edited profile back to the server.
 * The constructor blocks until FnGetProfileDetails has run two GETs keyed by Session.UserId: the
 * first fills UsrMyprofile, and the second reads CRM data that either reports a blocked ID or
 * supplies a birth date and an ID expiry date. After that, the constructor sets the fingerprint
 * flag from secure storage. cmdUpdateProfile runs OnUpdateProfile, which sends the flag as "Y" or
 * "N" with the profile. On success it writes that choice back to secure storage, so the next
 * construction reads it.
 */
using Acr.UserDialogs;
using IxtaDex.Helpers;
using IxtaDex.Shared.AppEntities;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxtaDex.App.Drarovio.ViewModels
{
    /// <summary>
    /// Holds the editable profile, the parsed CRM dates and the fingerprint toggle, and talks to
    /// the API through one HttpClient created per instance.
    /// </summary>
    public class ProfileViewModel
    {
        /// <summary>
        /// Bound toggle; OnUpdateProfile turns it into the "Y"/"N" string the server and secure
        /// storage use.
        /// </summary>
        public bool varFingerPrintIsEnabled { get; set; }
        UserRegisterationRequest usrmyprofile;
        CrmDataResponse crmDataResponse;
        HttpClient _httpClient;
        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand cmdUpdateProfile { protected set; get; }
        public DateTime? QatarIDMinDate { get; set; }
        public DateTime? MinDate { get; set; }
        public DateTime? DobMaxDate { get; set; }
        public CrmDataResponse CrmDataResponse
        {
            get
            {
                return crmDataResponse;
            }
            set
            {
                crmDataResponse = value;
            }
        }
        public DateTime? AssrDob { get; set; }
        public DateTime? QidExpdt { get; set; }

        public UserRegisterationRequest UsrMyprofile
        {
            get
            {
                return usrmyprofile;
            }
            set
            {
                usrmyprofile = value;
                
            }
        }

        /// <summary>
        /// The order here matters: the request object and the client must exist before the profile
        /// load, because that load writes into usrmyprofile and uses _httpClient.
        /// </summary>
        public ProfileViewModel()
        {
            UsrMyprofile = new UserRegisterationRequest();
            cmdUpdateProfile = new Command(OnUpdateProfile);
            varFingerPrintIsEnabled = false;
            _httpClient = new HttpClient
            {
                BaseAddress = new Uri(Models.AppConstant.ApiBaseUrl)
            };
            // Runs the load on a pool thread and waits, so the constructor returns only after both
            // requests have finished or thrown.
            Task.Run(async () => { await FnGetProfileDetails(); }).Wait();
            
            // Only an exact stored "Y" enables the flag; a missing key or any other value leaves
            // it false.
            varFingerPrintIsEnabled = Task.Run(async () => { return await SecureStorage.GetAsync("IsFingerprintEnabled"); }).Result == "Y" ? true : false;

        }

        /// <summary>
        /// With no argument, the caller's member name becomes the property name in the event.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string name = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
            
        }

        /// <summary>
        /// Handler behind cmdUpdateProfile.
        /// </summary>
        private async void OnUpdateProfile(object obj)
        {

            // The loading overlay stays up until this block ends, so it covers the request and any
            // alert shown inside it.
            using (UserDialogs.Instance.Loading("Loading", null, null, true, MaskType.Black))
            {
                // Copies the toggle into the request just before sending, so the server gets the
                // current choice.
                if (varFingerPrintIsEnabled == true)
                    UsrMyprofile.IsFingerPrintEnabled = "Y";
                else
                    UsrMyprofile.IsFingerPrintEnabled = "N";

                var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(UsrMyprofile), Encoding.UTF8, "application/json");

                try
                {
                using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/User/UpdateUserDetails", UsrMyprofile))
                {
                    switch (responseMessage.StatusCode)
                    {
                        case HttpStatusCode.OK:
                            var objRegisterResp = await responseMessage.ConvertToObjectAsync<ApiResponse<UserAuthenticationResponse>>();
                            // A 200 response can still be a failure: only Status 1 counts as
                            // success, and any other value shows the server's message as an error.
                            if (objRegisterResp.Status == 1)
                            {
                                // Turning the flag off removes both keys. Turning it on stores "Y"
                                // and the current Session.UserId, and the constructor reads the
                                // "Y" value on its next run.
                                if (varFingerPrintIsEnabled == false)
                                {
                                    SecureStorage.Remove("IsFingerprintEnabled");
                                    SecureStorage.Remove("UserID");

                                }
                                else
                                {
                                    await SecureStorage.SetAsync("IsFingerprintEnabled", "Y");
                                    await SecureStorage.SetAsync("UserID", Session.UserId);
                                }

                                await Application.Current.MainPage.DisplayAlert("Success", objRegisterResp.StatusMessage, "OK");
                            }
                            else
                            {
                                await Application.Current.MainPage.DisplayAlert("Error", objRegisterResp.StatusMessage, "OK");
                            }
                            break;
                        case HttpStatusCode.NotFound:
                            await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid Request", "OK");
                            break;
                        // Any status other than 200 or 404 is reported as a connection failure.
                        default:
                            await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                            break;
                    }
                }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK");
                }
            }
        }

        private async Task FnGetProfileDetails()
        {

            var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(UsrMyprofile), Encoding.UTF8, "application/json");

            MobmUser mobmUser = new MobmUser();

            // The profile is fetched by appending Session.UserId to the route.
            using (var responseMessage = await _httpClient.GetAsync("/Api/User/GetMyProfileDetails/" + Session.UserId))
            {
                
                switch (responseMessage.StatusCode)
                {
                    // On success, fields are copied one by one into the existing request object,
                    // so fields not mapped here keep their values.
                    case HttpStatusCode.OK:
                        mobmUser = await responseMessage.ConvertToObjectAsync<MobmUser>();
                        // A null body leaves the profile untouched and shows "Data Error".
                        if (mobmUser != null)
                        {
                            usrmyprofile.Name = mobmUser.UserName;
                            usrmyprofile.CivilId = mobmUser.UserId;
                            usrmyprofile.Email = mobmUser.UserEmail;
                            usrmyprofile.MobileNo = mobmUser.UserMobile;
                            usrmyprofile.WhatsappNotfnYn = mobmUser.WhatsappNotfnYn;
                        }
                        else
                        {
                            // Alerts are posted to the main thread because this method runs under
                            // Task.Run from the constructor, off the UI thread.
                            Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Error", "Data Error", "OK"));
                        }
                        break;
                    case HttpStatusCode.NotFound:
                        Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Not Available", "Invalid Request", "OK"));
                        break;
                    default:
                        Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Connection Failure", "Unable to establish connection with the Server", "OK"));
                        break;
                }
                // The CRM request runs whatever status the profile request returned.
                using (var httpResponseMessage = await _httpClient.GetAsync("/Api/Policy/GetDataFromCrm/" + Session.UserId))
                {
                    // A non-success status is skipped silently, so AssrDob and QidExpdt stay as
                    // they were.
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        CrmDataResponse crmDataResp = await httpResponseMessage.Content.ReadAsAsync<CrmDataResponse>();
                        if (crmDataResp != null)
                        {
                            // The string "1" marks a blocked ID; the method then returns before
                            // parsing either date.
                            if (crmDataResp.AssrCivilIdblockYN == "1")
                            {
                                Device.BeginInvokeOnMainThread(async () => await Application.Current.MainPage.DisplayAlert("Error", "Provided Qatar ID is blocked by DRAROVIO ", "OK"));
                                return;
                            }
                            // British culture reads dates day-first, so "03/04/1990" becomes 3
                            // April 1990. A null or unparsable value leaves the field null.
                            var culture = new CultureInfo("en-gb");
                            AssrDob = DateTime.TryParse(crmDataResp.AssrDateOfBirth, culture, DateTimeStyles.None, out var dob) ? dob : (DateTime?)null;
                            QidExpdt = DateTime.TryParse(crmDataResp.AssrQidExpdt, culture, DateTimeStyles.None, out var qidExp) ? qidExp : (DateTime?)null;

                        }
                    }
                }
            }
        }

    }
}
