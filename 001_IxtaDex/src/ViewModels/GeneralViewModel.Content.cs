using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using IxtaDex.Other;
using IxtaDex.Services;
using IxtaDex.Shared.Models;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class GeneralViewModel
    {
        string _rememberMeString;

        /// <summary>
        /// The remembered login text; emptied at logout when the password is not to be kept.
        /// </summary>
        public string RememberMeString { get => _rememberMeString; set => SetProperty(ref _rememberMeString, value); }

        /// <summary>
        /// The pages give their navigation and whether the page counts as loaded.
        /// </summary>
        public GeneralViewModel(INavigation navigation, bool pageLoaded) : this((string)null)
        {
            Navigation = navigation;
            PageLoaded = pageLoaded;
        }

        /// <summary>
        /// The privacy policy's text in the app's language.
        /// </summary>
        async Task<string> GetPrivacyPolicy()
        {
            return await ApiHttp.GetJsonAsync<string>("/api/Content/PrivacyPolicy?lang=" + Uri.EscapeDataString(CurrentLanguage));
        }

        /// <summary>
        /// The terms and conditions' text in the app's language.
        /// </summary>
        async Task<string> GetTermsAndCondition()
        {
            return await ApiHttp.GetJsonAsync<string>("/api/Content/TermsAndConditions?lang=" + Uri.EscapeDataString(CurrentLanguage));
        }

        /// <summary>
        /// Loads the FAQ in the app's language: each item's Text is a question, its Description the answer.
        /// </summary>
        public async Task LoadFaqList()
        {
            FaqList = await ApiHttp.GetJsonAsync<ObservableCollection<DropDownListItem>>("/api/Content/Faq?lang=" + Uri.EscapeDataString(CurrentLanguage));
        }

        /// <summary>
        /// Switches the app to the language ("en" or "ar"): the culture it is shown in and the
        /// reading direction of the current page.
        /// </summary>
        void ChangeLanguage(string language)
        {
            string culture = language == "ar" ? "ar-KW" : "en-US";
            GlobalSettings.Culture = culture;
            CommonMethods.SetLocalization(culture);

            if (Application.Current?.MainPage != null)
                Application.Current.MainPage.FlowDirection = language == "ar" ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        }

        static string CurrentLanguage => string.IsNullOrWhiteSpace(GlobalSettings.Language) ? "en" : GlobalSettings.Language;
    }
}
