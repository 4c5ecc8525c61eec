/*
 * One notification holding the message text; optional category, license, project and task ids with
 * simplified project and task models; the target and invoking users; and the creation time.
 */
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CloudKit.Models.Task;
using System;

namespace TELTATRO.CloudKit.Models.Notifications
{
    public class NotificationModel
    {
        public NotificationModel()
        {
        }

        public int Id { get; set; }
        public int? CategoryId { get; set; }
        public string Message { get; set; }
        public int? LicenseId { get; set; }
        public int? ProjectId { get; set; }
        public ProjectSimplifiedModel Project { get; set; }
        /// <summary>
        /// Each optional id sits next to its model, and nothing here keeps them in step, so an id
        /// can be set while the model is left null.
        /// </summary>
        public int? TaskId { get; set; }
        public TaskSimplifiedModel Task { get; set; }
        public string UserId { get; set; }
        public string InvokerUserId { get; set; }
        public UserSimplifiedModel InvokerUser { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
