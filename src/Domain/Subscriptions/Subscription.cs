/*
 * Subscribes a user to one audit category. The UserNotification rows it owns tie notifications to
 * this subscription, and each row has its own read flag.
 */
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Auditing;
using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Notifications;

namespace TELTATRO.CloudKit.Domain.Subscriptions
{
    public class Subscription : Entity
    {
        public string UserId { get; set; }

        public User User { get; set; }

        public int CategoryId { get; set; }

        public AuditCategory Category { get; set; }

        public ICollection<UserNotification> UserNotifications { get; set; }
    }
}
