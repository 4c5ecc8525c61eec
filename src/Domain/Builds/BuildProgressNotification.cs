namespace TELTATRO.CloudKit.Domain.Builds
{
    using System;

    /// <summary>
    /// One progress report for a build. It carries the same PublishKey, Target, ParentTarget and
    /// ProcessId fields as BuildNotification, so progress and log entries for a run can be matched.
    /// Value, MaxValue and Dx are all nullable, so a report may carry any subset of them.
    /// </summary>
    public class BuildProgressNotification
    {
        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets the parent target.
        /// </summary>
        public string ParentTarget { get; set; }

        /// <summary>
        /// Gets or sets the build ID.
        /// </summary>
        public int BuildId { get; set; }

        /// <summary>
        /// Gets or sets the build.
        /// </summary>
        public Build Build { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public int? Value { get; set; }

        /// <summary>
        /// Gets or sets the max value.
        /// </summary>
        public int? MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the delta value.
        /// </summary>
        public int? Dx { get; set; }

        /// <summary>
        /// Gets or sets the publish key.
        /// </summary>
        public string PublishKey { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        public int ProcessId { get; set; }
    }
}
