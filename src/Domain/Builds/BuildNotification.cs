using TELTATRO.CloudKit.Domain.Builds.Config;
namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    using System;

    #endregion

    /// <summary>
    ///     Build notification.
    /// </summary>
    public class BuildNotification : Entity
    {
        #region Properties

        /// <summary>
        /// Gets or sets the notification target.
        /// </summary>
        public NotificationTarget NotificationTarget { get; set; }

        /// <summary>
        /// Gets or sets the process status.
        /// </summary>
        public ProcessStatus ProcessStatus { get; set; } // {running, finished, terminated}

        /// <summary>
        /// Gets or sets the process state.
        /// </summary>
        public ProcessState ProcessState { get; set; } // {unknown, failed, building, complete, cancelled}

        /// <summary>
        /// Gets or sets the target.
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// Gets or sets the parent target.
        /// </summary>
        public string ParentTarget { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; } // Friendly description.

        /// <summary>
        /// Gets or sets the notification.
        /// </summary>
        public string Notification { get; set; } // TELTATRO.Notification Title.

        /// <summary>
        /// Gets or sets the long message.
        /// </summary>
        public string LongMessage { get; set; } // TELTATRO.Notification Description.

        /// <summary>
        /// Gets or sets the file.
        /// </summary>
        public string File { get; set; } // Offending File.

        /// <summary>
        /// Gets or sets the output path.
        /// </summary>
        public string OutputPath { get; set; } // Output Directory.

        /// <summary>
        /// Gets or sets the notification type.
        /// </summary>
        public BuildNotificationType NotificationType { get; set; }

        /// <summary>
        /// Gets or sets the warnings.
        /// </summary>
        public int? Warnings { get; set; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        public int? Errors { get; set; }

        /// <summary>
        /// Gets or sets the ignored warnings.
        /// </summary>
        public int? IgnoredWarnings { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; } // Time output was created.

        /// <summary>
        /// Gets or sets the build ID.
        /// </summary>
        public int BuildId { get; set; }

        /// <summary>
        /// Gets or sets the build.
        /// </summary>
        public Build Build { get; set; }

        /// <summary>
        /// Gets or sets the character length.
        /// </summary>
        public int CharLength { get; set; }

        /// <summary>
        /// Gets or sets the character index.
        /// </summary>
        public int CharIndex { get; set; }

        /// <summary>
        /// Gets or sets the line index.
        /// </summary>
        public int LineIndex { get; set; }

        /// <summary>
        /// Gets or sets the subsystem.
        /// </summary>
        public string Subsystem { get; set; }

        /// <summary>
        /// Gets or sets the error id.
        /// </summary>
        public int ErrorId { get; set; }

        /// <summary>
        /// Gets or sets the event type.
        /// </summary>
        public BuildEventType EventType { get; set; }

        /// <summary>
        /// Gets or sets the publish key.
        /// </summary>
        public string PublishKey { get; set; }

        /// <summary>
        /// Gets or sets the process id.
        /// </summary>
        public int ProcessId { get; set; } // Arbitrary ID to match Continue event

        #endregion
    }
}
