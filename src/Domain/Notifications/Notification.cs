/*
 * Notification record with message text, an optional audit category and optional links to a
 * license, a project and a task, plus a user and an invoking user. Its UserNotification rows tie
 * it to subscriptions, and each row has its own read flag.
 */
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Auditing;
using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudKit.Domain.Tasks;

namespace TELTATRO.CloudKit.Domain.Notifications
{
    public class Notification : Entity
    {
        public int? CategoryId { get; set; }

        public AuditCategory Category { get; set; }

        public string Message { get; set; }

        public int? LicenseId { get; set; }

        public License License { get; set; }

        public int? ProjectId { get; set; }

        public Project Project { get; set; }

        public int? TaskId { get; set; }

        public TaskObject Task { get; set; }

        public string UserId { get; set; }

        public User User { get; set; }

        public string InvokerUserId { get; set; }

        public User InvokerUser { get; set; }

        public ICollection<UserNotification> UserNotifications { get; set; }
    }
}
