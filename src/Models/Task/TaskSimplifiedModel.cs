namespace TELTATRO.CloudKit.Models.Task
{
    using System;
    using TELTATRO.CloudKit.Domain;

    /// <summary>
    /// Lightweight task without the project, attachments or comments; ProjectId is required here,
    /// while it is nullable on TaskModel.
    /// </summary>
    public class TaskSimplifiedModel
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
        public int ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the id of the user assigned to the task.
        /// </summary>
        public string AssignedUserId { get; set; }

        /// <summary>
        /// Gets or sets the user assigned to the task.
        /// </summary>
        public TaskUserModel AssignedUser { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task.
        /// </summary>
        public string CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task.
        /// </summary>
        public TaskUserModel CreatedByUser { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the task priority display name.
        /// </summary>
        public virtual string TaskPriorityDisplayName
        {
            // Virtual, so subclasses can change how the priority is displayed.
            get { return this.TaskPriority.ToString().ToLower(); }
        }

        #endregion
    }
}
