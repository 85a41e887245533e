using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxtaDex.Shared.Models;

namespace IxtaDex.Services
{
    /// <summary>
    /// The lists of values the policy summary reads for the signed-in user.
    /// </summary>
    public class DataService
    {
        /// <summary>
        /// The policy types open to the user.
        /// </summary>
        public Task<ApiResponse<List<DropDownListItem>>> ExecutePolicyTypesWebApi(string userUid)
        {
            return ApiHttp.GetEnvelopeAsync<ApiResponse<List<DropDownListItem>>>("/api/Lov/PolicyTypes/" + Uri.EscapeDataString(userUid ?? string.Empty));
        }

        /// <summary>
        /// The policy periods open to the user.
        /// </summary>
        public Task<ApiResponse<List<DropDownListItem>>> ExecutePeriodTypesWebApi(string userUid)
        {
            return ApiHttp.GetEnvelopeAsync<ApiResponse<List<DropDownListItem>>>("/api/Lov/PeriodTypes/" + Uri.EscapeDataString(userUid ?? string.Empty));
        }
    }
}
