namespace TELTATRO.CloudKit.Models.Task
{
    /// <summary>
    /// Payload for creating a comment; a null parent makes it a top-level comment.
    /// </summary>
    public class TaskCommentCreateModel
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
        /// Gets or sets the comment
        /// </summary>
        public string Comment { get; set; }

        #endregion
    }
}
