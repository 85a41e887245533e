using System.Collections.ObjectModel;

namespace IxtaDex.Shared.Entities
{
    /// <summary>
    /// Notifications of the user.
    /// </summary>
    public class NotificationList
    {
        public ObservableCollection<MobmNotification> ListNotification { set; get; }
    }
}
