using System.Threading.Tasks;
using IxtaDex.Shared.GeneralCode;

namespace IxtaDex.ViewModels
{
    public partial class RatingViewModel
    {
        /// <summary>
        /// Sends, oldest first, the feedback kept in Settings.ListOfFailed because it could not be sent; each one the
        /// server takes leaves the list, and the first it does not take stays with those after it.
        /// </summary>
        async Task SendFailedFeedback(WsConsumer wsC)
        {
            var failed = Helpers.Settings.ListOfFailed;
            while (failed.Count > 0 && (await wsC.PostRatingFeedBack(failed[0])).IsSuccessStatus)
                failed.RemoveAt(0);
            Helpers.Settings.ListOfFailed = failed;
        }
    }
}
