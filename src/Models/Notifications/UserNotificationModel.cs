/*
 * Links a notification to a user's subscription and category, with a read flag.
 */
namespace TELTATRO.CloudKit.Models.Notifications
{
    public class UserNotificationModel
    {
        public int Id { get; set; }
        public int NotificationId { get; set; }
        public NotificationModel Notification { get; set; }
        public int NotificationCategoryId { get; set; }
        public int SubscriptionId { get; set; }
        public bool IsRead { get; set; }
    }
}
