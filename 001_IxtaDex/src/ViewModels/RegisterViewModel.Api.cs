using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.Helpers;
using IxtaDex.Helpers.Api;
using IxtaDex.Models;
using IxtaDex.Shared.Classes;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class RegisterViewModel
    {
        ICommand _setPassword;

        /// <summary>
        /// The insurance host the user signs up with, chosen on the page.
        /// </summary>
        public string InsuranceHost { get; set; }

        /// <summary>
        /// The sign-up request the fingerprint set-up page completes and sends.
        /// </summary>
        public RegistrationObj RegistrationObj { get; set; }

        /// <summary>
        /// Sets the new password typed twice on the new-password page.
        /// </summary>
        public ICommand SetPassword => _setPassword ?? (_setPassword = new Command(ExecuteSetPassword));

        public RegisterViewModel(INavigation navigation, bool isNewUser) : this((string)null)
        {
            Navigation = navigation;
            ListGender = new List<DropDownListItem>
            {
                new DropDownListItem { Text = AppResources.male, Value = "M" },
                new DropDownListItem { Text = AppResources.female, Value = "F" }
            };
            ListNationality = App.listAllCountryModel.Select(country => new DropDownListItem { Text = country.Name, Value = country.Iso }).ToList();
        }

        public RegisterViewModel(INavigation navigation, RegistrationObj registrationObj) : this((string)null)
        {
            Navigation = navigation;
            RegistrationObj = registrationObj;
        }

        /// <summary>
        /// Gets a captcha token for this sign-up from the server's captcha; it is valid once the
        /// server has checked it.
        /// </summary>
        async Task<ReCaptcha> CallReCaptchaService()
        {
            string token = await new ServiceIxtaDex().GetReCaptchaToken();
            return new ReCaptcha { ResponseToken = token, IsValid = false };
        }

        /// <summary>
        /// Sends the kept sign-up request; true when the account was created.
        /// </summary>
        public async Task<bool> RegisterNewUser()
        {
            if (RegistrationObj == null)
                return false;

            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);
            try
            {
                string device = (Settings.IosId != CommonConstants.IOS_ID) ? CommonConstants.DEVICE_ANDROID : CommonConstants.DEVICE_IOS;
                ApiResponse<RespRegister> result = await new ServiceIxtaDex().RegisterUser(RegistrationObj, device);
                if (result.HttpCode == 200)
                    return true;

                UserDialogs.Instance.Alert(string.IsNullOrEmpty(result.Message) ? CommonConstants.DEFAULT_ERROR_MESSAGE : result.Message, CommonConstants.ERROR);
                return false;
            }
            finally
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Checks the two passwords (at least 8 characters, the same twice) and sets the
        /// password of the account of the mobile number.
        /// </summary>
        async void ExecuteSetPassword()
        {
            if (string.IsNullOrEmpty(this.Password))
            {
                UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_empty_msg"));
                return;
            }
            if (this.Password.Length < 8)
            {
                UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_minimum_character_msg"));
                return;
            }
            if (this.Password != this.ConfirmPassword)
            {
                UserDialogs.Instance.Toast(CommonMethods.GetResourcseValue("password_mismatch_msg"));
                return;
            }

            UserDialogs.Instance.ShowLoading(CommonMethods.GetResourcseValue("please_wait"), MaskType.Black);
            try
            {
                ApiResponse<string> result = await new ServiceIxtaDex().SetPassword(this.MobileNo, this.Password);
                UserDialogs.Instance.HideLoading();
                if (result.HttpCode == 200)
                {
                    this.Password = "";
                    this.ConfirmPassword = "";
                    UserDialogs.Instance.Alert("Your password has been changed.", CommonConstants.SUCCESS);
                    await Application.Current.MainPage.Navigation.PopAsync();
                }
                else
                {
                    UserDialogs.Instance.Alert(string.IsNullOrEmpty(result.Message) ? CommonConstants.DEFAULT_ERROR_MESSAGE : result.Message, CommonConstants.ERROR);
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                Shared.Helpers.Error.LogError(ex);
            }
        }
    }
}
