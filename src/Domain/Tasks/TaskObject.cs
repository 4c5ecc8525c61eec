/*
 * Work item belonging to a license and optionally a project, with title, description, start, due
 * and milestone dates, priority, status, milestone, type and an hour estimate. It records its
 * creator and assignee and owns its attached assets and comments.
 */
using System;
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Domain.Projects;

namespace TELTATRO.CloudKit.Domain.Tasks
{
    public class TaskObject : Entity
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public DateTime? DueDate { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? MilestoneDate { get; set; }

        public TaskPriority TaskPriority { get; set; }

        public TaskStatus Status { get; set; }

        public TaskMilestone Milestone { get; set; }

        public TaskType TaskType { get; set; }

        /// <summary>
        /// A float, so fractional estimates such as 1.5 hours are allowed.
        /// </summary>
        public float EstHour { get; set; }

        public int LicenseId { get; set; }

        public License License { get; set; }

        public int? ProjectId { get; set; }

        public Project Project { get; set; }

        public string AssignedUserId { get; set; }

        public User AssignedUser { get; set; }

        public string CreatedByUserId { get; set; }

        public User CreatedByUser { get; set; }

        public ICollection<TaskAsset> TaskAssets { get; set; }

        public ICollection<TaskComment> TaskComments { get; set; }

        /// <summary>
        /// Uses Title as display text and falls back to the type name only when Title is null. An
        /// empty title is returned as it is.
        /// </summary>
        public override string ToString()
        {
            return Title ?? base.ToString();
        }
    }
}
