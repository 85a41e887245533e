using System;
using IxtaDex.Services;
using IxtaDex.Shared.Enums;

namespace IxtaDex.ViewModels
{
    public partial class SummaryViewModel
    {
        readonly DataService _dataService = new DataService();

        /// <summary>
        /// The signed-in user, as the list-of-values calls name him.
        /// </summary>
        readonly SignedInUser objUser = new SignedInUser();

        /// <summary>
        /// Writes the exception to the app's log.
        /// </summary>
        void ExecuteLogException(Exception exception)
        {
            AppLog.Write("ERROR", nameof(SummaryViewModel) + ": " + exception);
        }

        /// <summary>
        /// Writes the message to the app's log at its level.
        /// </summary>
        void ExecuteLog(ApplicationLogTypeEnum logType, string message)
        {
            AppLog.Write(logType.ToString().ToUpperInvariant(), nameof(SummaryViewModel) + ": " + message);
        }

        class SignedInUser
        {
            public string userUid => Convert.ToString(Helpers.Settings.UserId);
        }
    }
}
