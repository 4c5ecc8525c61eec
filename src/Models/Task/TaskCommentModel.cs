namespace TELTATRO.CloudKit.Models.Task
{
    using TELTATRO.CloudKit.Models.Identity;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Comment in a thread: the parent is linked through ParentTaskCommentId, and replies are
    /// listed in ChildComments.
    /// </summary>
    public class TaskCommentModel
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the task id
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// Gets or sets the parent task comment id
        /// </summary>
        public int? ParentTaskCommentId { get; set; }

        /// <summary>
        /// Gets or sets the parent task comment
        /// </summary>
        public TaskCommentModel ParentTaskComment { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task comment
        /// </summary>
        public string CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the user that created the task comment
        /// </summary>
        public UserSimplifiedModel CreatedByUser { get; set; }

        /// <summary>
        /// Gets or sets the comment
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets when the task was created on
        /// </summary>
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Gets or sets the child comments for the comment
        /// </summary>
        public List<TaskCommentModel> ChildComments { get; set; }

        /// <summary>
        /// Gets or sets the task attachments on a comment.
        /// </summary>
        public List<TaskAssetModel> TaskAssets { get; set; }

        #endregion
    }
}
