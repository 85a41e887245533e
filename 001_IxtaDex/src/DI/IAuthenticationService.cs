using System.Threading.Tasks;

namespace IxtaDex.DI
{
    /// <summary>
    /// Biometric (fingerprint) sign-in; App registers the implementation in DependencyService.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// True when the fingerprint only confirms the user, without signing in.
        /// </summary>
        bool BioLoginSkipSigninUser { get; set; }

        /// <summary>
        /// True when the fingerprint is used to log in.
        /// </summary>
        bool IsBioLogin { get; set; }

        /// <summary>
        /// Asks for the fingerprint; true when it was accepted.
        /// </summary>
        Task<bool> BioLoginAsync();
    }
}
