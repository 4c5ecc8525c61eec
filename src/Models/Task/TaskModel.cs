namespace TELTATRO.CloudKit.Models.Task
{
    using System;
    using TELTATRO.CloudKit.Models.Identity;
    using TELTATRO.CloudKit.Domain;
    using System.Collections.Generic;
    using TELTATRO.CloudKit.Models.Project;

    /// <summary>
    /// Full task details: the related project and users, attachments, comments, and the time each
    /// part was last changed.
    /// </summary>
    public class TaskModel
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the title of the task.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets a description of the task.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the due date for the task.
        /// </summary>
        public DateTime? DueDate { get; set; }
        
        /// <summary>
        /// Gets or sets the task priority.
        /// </summary>
        public TaskPriority TaskPriority { get; set; }

        /// <summary>
        /// Gets or sets the task status.
        /// </summary>
        public TaskStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the task milestone
        /// </summary>
        public TaskMilestone Milestone { get; set; }

        /// <summary>
        /// Gets or sets the task type.
        /// </summary>
        public TaskType TaskType { get; set; }

        /// <summary>
        /// Gets or sets the id of the project this task relates to.
        /// </summary>
        public int? ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the project this task relates to.
        /// </summary>
        public ProjectSimplifiedModel Project { get; set; }

        /// <summary>
        /// Gets or sets the id of the user assigned to the task.
        /// </summary>
        public string AssignedUserId { get; set; }

        /// <summary>
        /// Gets or sets the user assigned to the task.
        /// </summary>
        public UserSimplifiedModel AssignedUser { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task.
        /// </summary>
        public string CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task.
        /// </summary>
        public UserSimplifiedModel CreatedByUser { get; set; }

        /// <summary>
        /// Gets or sets attachments for the task.
        /// </summary>
        public IList<TaskAssetModel> TaskAssets { get; set; }

        /// <summary>
        /// Gets or sets comments for the task.
        /// </summary>
        public IList<TaskCommentModel> TaskComments { get; set; }

        /// <summary>
        /// Gets or sets the start date
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets the estimated hours
        /// </summary>
        public float EstHour { get; set; }

        /// <summary>
        /// Gets or sets the milestone date
        /// </summary>
        public DateTime? MilestoneDate { get; set; }

        /// <summary>
        /// Gets or sets the License Id
        /// </summary>
        public int LicenseId { get; set; }

        /// <summary>
        /// Gets or sets the time the task was Created On 
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the time comments update
        /// </summary>
        public DateTime? CommentsUpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the time Attachments updated 
        /// </summary>
        public DateTime? AttachmentsUpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the time description updated 
        /// </summary>
        public DateTime? DescriptionUpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the time task record updated on 
        /// </summary>
        public DateTime? UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the user Viewed Info for current user User
        /// </summary>
        public UsersToViewedTasksModel CurrentUserViewedInfo { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the task priority display name.
        /// </summary>
        public string TaskPriorityDisplayName => this.TaskPriority.ToString().ToLower();

        #endregion

        #region Overrides

        /// <summary>
        /// Returns the title of the task, or the default ToString if no title.
        /// </summary>
        /// <returns>the title of the task</returns>
        public override string ToString()
        {
            // Falls back to the type name when there is no title.
            return this.Title ?? base.ToString();
        }

        /// <summary>
        /// Gets the priority display name.
        /// </summary>
        public string PriorityDisplayName => this.TaskPriority.GetDescription();

        /// <summary>
        /// Gets the status display name.
        /// </summary>
        public string StatusDisplayName => this.Status.GetDescription();

        /// <summary>
        /// Gets the milestone display name.
        /// </summary>
        public string MilestoneDisplayName => this.Milestone.GetDescription();

        #endregion
    }
}
