/*
 * Asks for a fingerprint through Plugin.Fingerprint and, when it is accepted, marks the user
 * logged in unless BioLoginSkipSigninUser is set.
 */
using System.Threading.Tasks;
using IxtaDex.Helpers;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

[assembly: Xamarin.Forms.Dependency(typeof(IxtaDex.DI.AuthenticationService))]

namespace IxtaDex.DI
{
    public class AuthenticationService : IAuthenticationService
    {
        public bool BioLoginSkipSigninUser { get; set; }

        public bool IsBioLogin { get; set; }

        public async Task<bool> BioLoginAsync()
        {
            // Returns false without prompting when biometrics are unavailable, and leaves
            // IsBioLogin unchanged.
            if (!await CrossFingerprint.Current.IsAvailableAsync())
                return false;

            // Lets the device's alternative authentication be used as well as the fingerprint.
            var request = new AuthenticationRequestConfiguration("Fingerprint Authentication", "Confirm it is you")
            {
                AllowAlternativeAuthentication = true
            };
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);

            // Set on every prompt, so a failed attempt clears it.
            IsBioLogin = result.Authenticated;
            if (result.Authenticated && !BioLoginSkipSigninUser)
                Settings.UserLoggedYn = true;

            return result.Authenticated;
        }
    }
}
