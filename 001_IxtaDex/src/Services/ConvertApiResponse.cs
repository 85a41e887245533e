using System.Collections.Generic;
using System.Threading.Tasks;
using IxtaDex.Shared.Models;

namespace IxtaDex.Services
{
    /// <summary>
    /// Calls whose reply the settings screens read as an ApiResponse while they wait.
    /// </summary>
    public static class ConvertApiResponse
    {
        /// <summary>
        /// Changes the user's password; Status tells whether it was changed and ResultData lists
        /// what was updated.
        /// </summary>
        public static ApiResponse<List<DropDownListItem>> PostChangePassword(string userId, string newPassword, string oldPassword)
        {
            var request = new { UserId = userId, NewPassword = newPassword, OldPassword = oldPassword };
            return Task.Run(() => ApiHttp.PostEnvelopeAsync<ApiResponse<List<DropDownListItem>>, object>("/api/Account/ChangePassword", request))
                       .GetAwaiter().GetResult();
        }
    }
}
