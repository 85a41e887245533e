using System.Threading.Tasks;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace IxtaDex.DI
{
    public class AuthenticationService : IAuthenticationService
    {
        public bool BioLoginSkipSigninUser { get; set; }

        public bool IsBioLogin { get; set; }

        public async Task<bool> BioLoginAsync()
        {
            var request = new AuthenticationRequestConfiguration("Fingerprint Authentication", IsBioLogin ? "Log in with your fingerprint" : "Confirm your fingerprint");
            var result = await CrossFingerprint.Current.AuthenticateAsync(request);
            return result.Authenticated;
        }
    }
}
