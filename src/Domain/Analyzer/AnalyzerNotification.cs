namespace TELTATRO.CloudKit.Domain.Analyzer
{
    #region || Using ||

    #endregion

    /// <summary>
    /// An enumeration containing the types of notifications for analyzer.
    /// </summary>
    public enum AnalyzerNotificationType
    {
        /// <summary>
        /// Unknown status.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Information only.
        /// </summary>
        Message = 1,

        /// <summary>
        /// A warning.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// An error message.
        /// </summary>
        Error = 3, 

        /// <summary>
        /// A failed analyzer operation.
        /// </summary>
        failed = 4
    }

    /// <summary>
    /// An analyzer conversion class that contains notifications.
    /// </summary>
    public class AnalyzerNotification : Entity
    {
        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }
    }
}
