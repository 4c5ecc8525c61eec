/*
 * Joins a notification to a subscription and tracks whether it has been read.
 */
using TELTATRO.CloudKit.Domain.Subscriptions;

namespace TELTATRO.CloudKit.Domain.Notifications
{
    public class UserNotification : Entity
    {
        public int NotificationId { get; set; }

        public Notification Notification { get; set; }

        public int SubscriptionId { get; set; }

        public Subscription Subscription { get; set; }

        public bool IsRead { get; set; }
    }
}
