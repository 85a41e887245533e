using System.Linq;
using System.Threading.Tasks;
using IxtaDex.Helpers;
using IxtaDex.Shared.Entities;
using Newtonsoft.Json;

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

        /// <summary>
        /// Shows the signed-in user as the login gave it (Session.ProfileDetails, the user's MobmUser as JSON), once the
        /// gender and mobile-code lists are loaded: its gender's text and the country of its mobile number.
        /// </summary>
        public async void LoadUserProfile()
        {
            User = JsonConvert.DeserializeObject<MobmUser>(Session.ProfileDetails as string ?? string.Empty) ?? new MobmUser();
            Name = user.FirstName;
            MobileNumber = user.Mob_Num;
            Email = user.Email;
            IdNumber = user.UsrCivilId;

            await FillGender();
            await FillMobilePrefix();
            Gender = listGender?.FirstOrDefault(item => item.Value == user.UsrGender)?.Text;
            ExecuteCountryCodeSelectedCommand(App.listAllCountryModel.FirstOrDefault(country => country.Iso == user.UsrCountryCode));
        }
    }
}
