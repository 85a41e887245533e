using Xamarin.Essentials;

namespace IxtaDex.App.Drarovio.Helpers
{
    /// <summary>
    /// Small device actions shared by the pages.
    /// </summary>
    public static class GeneralCustomHelper
    {
        /// <summary>
        /// Opens the phone dialer with the number filled in; the user places the call.
        /// </summary>
        public static void PlacePhoneCall(string phoneNumber)
        {
            PhoneDialer.Open(phoneNumber);
        }
    }
}
