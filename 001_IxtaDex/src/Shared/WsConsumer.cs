using System.Threading.Tasks;
using IxtaDex.Services;
using IxtaDex.Shared.Models;
using IxtaDex.Shared.WrapEntities;

namespace IxtaDex.Shared.GeneralCode
{
    /// <summary>
    /// The user-account calls of the profile and rating screens, each named by its action under
    /// /api/ (for example "Users/EditProfile").
    /// </summary>
    public class WsConsumer
    {
        /// <summary>
        /// POSTs the object as JSON to the action; the reply is an ApiResponse whose Result is a T.
        /// </summary>
        public Task<ApiResponse<T>> AddAccountInfoGenericResponseAsync<T>(string action, object body)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse<T>, object>("/api/" + action.TrimStart('/'), body);
        }

        /// <summary>
        /// GETs the action; the reply is an ApiResponse whose Result is a T.
        /// </summary>
        public Task<ApiResponse<T>> GetGenericResponseAsync<T>(string action)
        {
            return ApiHttp.GetEnvelopeAsync<ApiResponse<T>>("/api/" + action.TrimStart('/'));
        }

        /// <summary>
        /// Sends the user's rating and feedback.
        /// </summary>
        public Task<ApiResponse> PostRatingFeedBack(ReqRFeedback feedback)
        {
            return ApiHttp.PostEnvelopeAsync<ApiResponse, ReqRFeedback>("/api/Users/RatingFeedback", feedback);
        }
    }
}
