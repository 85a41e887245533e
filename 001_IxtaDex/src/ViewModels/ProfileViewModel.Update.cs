using System.Threading.Tasks;

namespace IxtaDex.ViewModels
{
    public partial class ProfileViewModel
    {
        /// <summary>
        /// Starts the profile update the update button runs (checks, then the call); the checks'
        /// messages and the call's outcome are shown by the update itself.
        /// </summary>
        public Task UpdateUserProfile()
        {
            ExecuteUpdateClickedCommand(null);
            return Task.CompletedTask;
        }
    }
}
