/*
 * Comment on a task by a user. An optional parent comment lets comments form reply threads.
 */
using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Tasks
{
    public class TaskComment : Entity
    {
        public int TaskId { get; set; }

        public TaskObject Task { get; set; }

        /// <summary>
        /// Null when the comment has no parent.
        /// </summary>
        public int? ParentTaskCommnentId { get; set; }

        public TaskComment ParentTaskCommnent { get; set; }

        public string CreatedByUserId { get; set; }

        public User CreatedByUser { get; set; }

        public string Comment { get; set; }
    }
}
