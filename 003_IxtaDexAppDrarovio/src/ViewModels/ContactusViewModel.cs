/*
 * Backs a contact screen with commands that share the company site, place a call, open a mail
 * client, start a WhatsApp chat and submit feedback. CmdCustomEvent dispatches on a string command
 * parameter. CmdShareEvent and cmdSubmit run async handlers that keep a loading dialog open while
 * they work. Feedback is posted as JSON through _httpClient, and the outcome is reported by an
 * alert on the current main page.
 */
using System;
using Plugin.Share;
using Plugin.Share.Abstractions;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.Shared.AppEntities;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Application = Xamarin.Forms.Application;
using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class ContactusViewModel : BaseViewModel
    {
        public ICommand CmdShareEvent { get; protected set; }
        public ICommand CmdCustomEvent { get; protected set; }
        public ICommand cmdSubmit { get; protected set; }
        /// <summary>
        /// Raises no change notification, so setting it in code does not update a bound view.
        /// </summary>
        public string Feedback { get; set; }

        public ContactusViewModel()
        {
            this.CmdShareEvent = new Command(async () => await OnMedia_ClickAsync());
            this.cmdSubmit = new Command(async () => await OnSubmit_ClickAsync());
            // A parameter that is not a string becomes null and, like any unknown value, falls to
            // the default case and does nothing.
            this.CmdCustomEvent = new Command(new Action<object>((parameter) =>
            {
                string value = parameter as string;

                switch (value)
                {
                    case ("SHARE"):
                        {
                            // Removes the mail activity from the share sheet, while the message
                            // below still carries a title, text and URL.
                            var settings = new ShareOptions
                            {
                                ChooserTitle = "DRAROVIO-NORTHWIND COVER GROUP",
                                ExcludedUIActivityTypes = new[]
                                {
                                    ShareUIActivityType.Mail
                                }
                            };

                            var msg = new ShareMessage
                            {
                                Title = "DRAROVIO",
                                Text = "Mobile APP tst",
                                Url = "http://www.northwind-cover.example/"
                            };

                            CrossShare.Current.Share(msg, settings);

                            break;
                        }
                    case ("CALL"):
                        {
                            GeneralCustomHelper.PlacePhoneCall("+15550000100");
                            break;
                        }
                    case ("EMAIL"):
                        {
                            string emailAddress = "info@northwind-cover.example";
                            // A mailto URI opens the device's mail handler addressed to this
                            // recipient, with no subject or body.
                            Device.OpenUri(new Uri("mailto:" + emailAddress));

                            break;
                        }
                    case ("WHATSAPP"):
                        {
                            // The loading dialog covers only the synchronous Open call and closes
                            // as soon as it returns.
                            using (UserDialogs.Instance.Loading("Loading"))
                            {
                                Xamarin.Forms.OpenWhatsApp.Chat.Open("+15550000199", "Enquiry From : Mobileapp");
                            }
                            break;
                        }
                    default:
                        return;
                }
            }));
        }

        private async Task OnMedia_ClickAsync()
        {
            // The dialog stays up until the share request task completes and is disposed
            // afterwards.
            using (UserDialogs.Instance.Loading("Loading"))
            {
                await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
                {
                    Uri = "http://www.northwind-cover.example/",
                    Title = "DRAROVIO"
                });
            }
        }

        private async Task OnSubmit_ClickAsync()
        {
            using (UserDialogs.Instance.Loading("Loading"))
            {
                ContactUSEmail _objContactUS = new ContactUSEmail
                {
                    Feedback = this.Feedback
                };

                try
                {
                    // The relative path resolves against the client's BaseAddress, and disposing
                    // the response releases it once the alert is shown.
                    using (HttpResponseMessage response = await _httpClient.PostAsJsonAsync("/Api/General/ContactUSEmail", _objContactUS))
                    {
                        // An alert is shown on success, and an error alert for any other status.
                        if (response.IsSuccessStatusCode)
                        {
                            await Application.Current.MainPage.DisplayAlert("Success", "Your Feedback has been successfully submitted", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Error", "Your Feedback could not be submitted. Please try again later.", "OK");
                        }
                    }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException)
                {
                    // Only network failures and cancellations, which include HttpClient timeouts,
                    // are caught here; any other exception leaves the method after the loading
                    // dialog is disposed.
                    await Application.Current.MainPage.DisplayAlert("Error", "Your Feedback could not be submitted. Please try again later.", "OK");
                }
            }
        }
    }
}
