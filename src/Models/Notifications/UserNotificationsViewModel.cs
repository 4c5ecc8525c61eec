/*
 * Holds a user's notifications with a separate unread count.
 */
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Notifications
{
    public class UserNotificationsViewModel
    {
        public IList<UserNotificationModel> Notifications { get; set; }
        public int CountOfUnreaded { get; set; }
    }
}
