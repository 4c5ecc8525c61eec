namespace TELTATRO.CloudKit.Models.Task
{
    using System;
    using TELTATRO.CloudKit.Models.Identity;

    /// <summary>
    /// Identifier info for a task shows users 
    /// and registers the last time they viewed the task
    /// </summary>
    public class UsersToViewedTasksModel
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the user model
        /// </summary>
        public UserSimplifiedModel User { get; set; }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the task model
        /// </summary>
        public TaskSimplifiedModel Task { get; set; }

        /// <summary>
        /// Gets or sets the task Id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// Gets or sets the time the task was viewed on
        /// </summary>
        public DateTime? ViewedOn { get; set; }

        #endregion
    }
}
