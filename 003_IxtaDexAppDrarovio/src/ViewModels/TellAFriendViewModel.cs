/*
 * Sends the bound Email and Message to the server's tell-a-friend endpoint when cmdSubmit runs,
 * inside a loading dialog. A success status shows a confirmation, a network failure or timeout
 * shows a retry message, and any other status closes the dialog with no message.
 */
using System;
using System.Windows.Input;
using IxtaDex.App.Drarovio.Helpers;
using IxtaDex.App.Drarovio.Views.Transactions;
using IxtaDex.Shared.AppEntities;
using Xamarin.Forms;
using IxtaDex.Shared.Models;
using Acr.UserDialogs;
using System.Net.Http;

namespace IxtaDex.App.Drarovio.ViewModels
{
    public class TellAFriendViewModel : BaseViewModel
    {

        public string Email { get; set; }

        public string Message { get; set; }

        public ICommand cmdSubmit { get; protected set; }

        public TellAFriendViewModel()
        {
            cmdSubmit = new Command(async () => await OnSubmit_ClickAsync());
        }

         private async System.Threading.Tasks.Task OnSubmit_ClickAsync()
         {

            using (UserDialogs.Instance.Loading("Loading"))
            {
                // The request is built from the properties as bound at the moment of submit; empty
                // or null values are sent unchecked.
                TellAFriend objtellafriend = new TellAFriend(); 
                 objtellafriend.Message = Message;
                 objtellafriend.Email = Email;
                try
                {
                using (var responseMessage = await _httpClient.PostAsJsonAsync("/Api/General/TellAFriend", objtellafriend))
                {
                    // Only a success status reaches the confirmation; the return then leaves the
                    // loading block, which closes the dialog.
                    if (responseMessage.IsSuccessStatusCode)
                    {
                        await Application.Current.MainPage.DisplayAlert("Success",
                          "Your Message has been successfully submitted", "OK");
                        return;
                    }
                }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is System.Threading.Tasks.TaskCanceledException)
                {
                    // Reached only for a transport failure or timeout, not for an error status
                    // from the server.
                    await Application.Current.MainPage.DisplayAlert("Error",
                      "Unable to submit your message. Please try again.", "OK");
                }
             }
         }
     

 }
}
