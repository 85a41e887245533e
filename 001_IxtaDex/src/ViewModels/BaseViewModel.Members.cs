using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using IxtaDex.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class BaseViewModel
    {
        string pageError;
        bool isPageError;
        string pageType;
        INavigation navigation;

        /// <summary>
        /// The message of the last validation or request error on the page; IsPageError tells
        /// whether it is shown.
        /// </summary>
        public string PageError { get => pageError; set => SetProperty(ref pageError, value); }
        public bool IsPageError { get => isPageError; set => SetProperty(ref isPageError, value); }

        public string PageType { get => pageType; set => SetProperty(ref pageType, value); }

        /// <summary>
        /// The navigation of the page the view model was given; the main page's when none was.
        /// </summary>
        public INavigation Navigation
        {
            get => navigation ?? Application.Current?.MainPage?.Navigation;
            set => navigation = value;
        }

        /// <summary>
        /// Stores value and raises PropertyChanged when it differs from the stored one; true when
        /// it changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        protected void ShowAppMsg(string message)
        {
            Toast(message);
        }

        protected void ShowAppLoading()
        {
            IsBusy = true;
        }

        protected void HideAppLoading()
        {
            IsBusy = false;
        }

        protected async void DisplayAlert(string message)
        {
            await DisplayAlertAsync(message);
        }

        protected Task DisplayAlertAsync(string message)
        {
            return Application.Current.MainPage.DisplayAlert(string.Empty, message, AppResources.Ok);
        }

        protected void ExecuteLog(Enum logType, string message)
        {
            Debug.WriteLine($"[{logType}] {GetType().Name}: {message}");
        }

        protected void ExecuteLogException(Exception exception)
        {
            Debug.WriteLine($"[Error] {GetType().Name}: {exception}");
        }

        static readonly Dictionary<string, string> stringResources = new Dictionary<string, string>
        {
            ["SavingFeedback"] = "Saving your feedback...",
            ["FeedbackUploadedSuccessfully"] = "Thank you, your feedback has been sent.",
            ["SomethingWentWrong"] = "Something went wrong. Please try again."
        };

        /// <summary>
        /// The text for key; the key itself when there is none.
        /// </summary>
        protected string FindStringResource(string key)
        {
            return key != null && stringResources.TryGetValue(key, out string text) ? text : key;
        }

        protected readonly LocalizedTexts localization = new LocalizedTexts();

        protected sealed class LocalizedTexts
        {
            static readonly Dictionary<string, string> texts = new Dictionary<string, string>
            {
                ["LblAboutUs"] = "About us",
                ["LblLogout"] = "Logout",
                ["MSG0057"] = "You have been logged out."
            };

            /// <summary>
            /// The text for key; the key itself when there is none.
            /// </summary>
            public string GetLocalizedTextFor(string key)
            {
                return key != null && texts.TryGetValue(key, out string text) ? text : key;
            }
        }

        /// <summary>
        /// Calls url (GET by default; a POST sends parameters as a form) and reads the answer as
        /// an ApiResponse; a failed status gives an empty ApiResponse, whose IsSuccess is false.
        /// </summary>
        protected async Task<ApiResponse<T>> CallApiAsync<T>(string url, HttpMethod method = null, List<KeyValuePair<string, string>> parameters = null)
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response;
                if (method == HttpMethod.Post)
                    response = await client.PostAsync(url, new FormUrlEncodedContent(parameters ?? new List<KeyValuePair<string, string>>()));
                else
                    response = await client.GetAsync(url);

                if (!response.IsSuccessStatusCode)
                    return new ApiResponse<T>();

                string json = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ApiResponse<T>>(json) ?? new ApiResponse<T>();
            }
        }
    }

    /// <summary>
    /// A certificate document in the list; change notification comes from BaseViewModel.
    /// </summary>
    public partial class Document : BaseViewModel
    {
    }
}
