using IxtaDex.Custom;
using IxtaDex.CustomControls;
using IxtaDex.Services;
using IxtaDex.SignalR;
using Xamarin.Forms;

namespace IxtaDex.ViewModels
{
    public partial class LoginViewModel
    {
        readonly ApiServices _apiServices = new ApiServices();
        readonly NavigationService _navigationService = new NavigationService();
        readonly HubConnectionService _connection = new HubConnectionService();

        /// <summary>
        /// The insurance host the user signs in to, chosen on the login page.
        /// </summary>
        public string InsuranceHost { get; set; }

        public LoginViewModel(INavigation navigation) : this()
        {
            Navigation = navigation;
        }

        /// <summary>
        /// The login page passes its password box along; the view model reads the password
        /// through its binding.
        /// </summary>
        public LoginViewModel(INavigation navigation, PasswordEntry passwordEntry) : this(navigation)
        {
        }
    }
}
