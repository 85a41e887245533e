using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IxtaDex.Custom;
using IxtaDex.Helpers;
using IxtaDex.Other;
using IxtaDex.Services;
using IxtaDex.Shared.Entities;
using IxtaDex.Shared.Models;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class PolicyViewModel
    {
        // The company and user the policy is written under; the calls send them along. The branch
        // and schema have no source in the app and go empty.
        string compCode = GlobalSettings.CompCode;
        string compBrnchCode;
        string schemaName;
        string userName = GlobalSettings.UserID;

        // The code-name lookup's address (it ends with a slash, the lookup adds its action) and
        // headers: the user's token, the web-service token, and the IOC code, which the app
        // does not hold.
        string webApiUrl = ApiHttp.Url("/api/Mobt/");
        string authkey = string.IsNullOrEmpty(Session.AccessToken) ? null : "Bearer " + Session.AccessToken;
        string token = CommonVariables.WebserviceToken?.Token;
        string ioStorage;

        // The scope-of-cover check's counts and their texts, and the earliest vehicle date it
        // allows.
        int policyECount;
        int policyTCount;
        string policyECountDesc;
        string policyTCountDesc;
        DateTime? scopeMinVehValue;

        /// <summary>
        /// What the page picks from: the user's vehicles and drivers and the policy periods. A new policy (no PolUid yet)
        /// starts blank, as the motor product (2, the one the policy types are asked for), with its barcode, the policy
        /// types to choose from and the vehicle value, birth dates and add-ons open to it.
        /// </summary>
        async Task LoadListsAsync()
        {
            App.PolProdCode = 2;
            if (PolUid == 0)
            {
                Policy = new MobtPolicy { PolProdCode = "2", MobtBarcode = new MobtBarcode { BarType = "MOT" } };
                ListPolicyType = await LoadPolicyTypeList();
                ShowPolicyTypeSection = IsPolicyTypeEnabled = isPolicyTypeEnabled = true;
                ShowVehicleValue = ShowChassisNumber = ShowOwnerDob = ShowDriverDob = true;
                IsEnableRsa = IsEnableRac = true;
                IsRacVisible = CommonVariables.SelAgent != null && CommonVariables.SelAgent.AgtRacTmaYn;
                RsaImage = RacImage = "checkbox_unchecked.png";
                ApplicableCountryList = new ObservableCollection<DropDownListItem>();
                SelectedApplicableCountriesList = new ObservableCollection<DropDownListItem>();
            }
            ListSelVehicle = await LoadVehicleListAsync();
            ListSelDriver = await LoadDriverListAsync();
            ListPeriodType = (await new DataService().ExecutePeriodTypesWebApi(Settings.UserId))?.Data;
        }

        /// <summary>
        /// Shows the message with an OK button, without waiting for it to be closed.
        /// </summary>
        void DisplayAlert(string message)
        {
            Device.BeginInvokeOnMainThread(async () => await DisplayAlertAsync(message));
        }

        /// <summary>
        /// Shows the message with an OK button and waits until it is closed.
        /// </summary>
        Task DisplayAlertAsync(string message)
        {
            return Application.Current.MainPage.DisplayAlert(string.Empty, message, "OK");
        }

        /// <summary>
        /// The address of an image given by one (an http or https address); null for an image
        /// given by its content.
        /// </summary>
        Task<string> GetUrlImageAsync(string image)
        {
            bool isAddress = Uri.TryCreate(image, UriKind.Absolute, out Uri address)
                             && (address.Scheme == Uri.UriSchemeHttp || address.Scheme == Uri.UriSchemeHttps);
            return Task.FromResult(isAddress ? image : null);
        }

        /// <summary>
        /// The value padded to the length: 'L' puts zeros on the left ("45" → "045"), 'R' puts
        /// spaces on the right. A longer value is kept whole.
        /// </summary>
        string FormatField(string value, int length, char side)
        {
            value = value ?? string.Empty;
            return char.ToUpperInvariant(side) == 'L' ? value.PadLeft(length, '0') : value.PadRight(length, ' ');
        }
    }
}
