namespace TELTATRO.CloudKit.Models.Task
{
    using TELTATRO.CloudKit.Domain;
    using TaskStatus = TELTATRO.CloudKit.Domain.TaskStatus;

    /// <summary>
    /// View model for changing milestones
    /// </summary>
    public class ChangeTaskMilestone
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the milestone
        /// </summary>
        public TaskMilestone Milestone { get; set; }

        #endregion
    }

    /// <summary>
    /// View model for changing status
    /// </summary>
    public class ChangeTaskStatus
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public TaskStatus Status { get; set; }

        #endregion
    }
}
