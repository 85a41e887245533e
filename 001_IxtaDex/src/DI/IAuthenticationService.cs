using System.Threading.Tasks;

namespace IxtaDex.DI
{
    /// <summary>
    /// Signing in with the device's fingerprint (or face) sensor.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// True to only check the user at the sensor, without signing the user in.
        /// </summary>
        bool BioLoginSkipSigninUser { get; set; }

        /// <summary>
        /// True once the user has been let in by the sensor.
        /// </summary>
        bool IsBioLogin { get; set; }

        /// <summary>
        /// Asks the user to touch the sensor; true when the sensor accepted the user.
        /// </summary>
        Task<bool> BioLoginAsync();
    }
}
