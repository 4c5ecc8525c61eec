/*
 * Flat record of one build notification holding the build id, target and parent target, status and
 * state, message texts, file location, counts, event type and publish key. Two display properties
 * echo the enum names, and ProjectTarget takes the last path segment of Target.
 */
using System;
using TELTATRO.CloudKit.Domain.Builds.Config;

namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildNotificationModel
    {
        public int Id { get; set; }

        public int BuildId { get; set; }

        public NotificationTarget NotificationTarget { get; set; }

        public ProcessStatus ProcessStatus { get; set; }

        public ProcessState ProcessState { get; set; }

        public string Target { get; set; }

        public string ParentTarget { get; set; }

        public string Message { get; set; }

        public string Notification { get; set; }

        public string LongMessage { get; set; }

        public string File { get; set; }

        public string OutputPath { get; set; }

        public BuildNotificationType NotificationType { get; set; }

        public int Warnings { get; set; }

        public int Errors { get; set; }

        public int IgnoredWarnings { get; set; }

        public DateTime StartTime { get; set; }

        public int CharLength { get; set; }

        public int CharIndex { get; set; }

        public int LineIndex { get; set; }

        public string Subsystem { get; set; }

        public int ErrorId { get; set; }

        /// <summary>
        /// Computed from ProcessState on each read. It has no setter, so it always matches the
        /// enum.
        /// </summary>
        public string StateDisplayName
        {
            get { return ProcessState.ToString(); }
        }

        public string StatusDisplayName
        {
            get { return ProcessStatus.ToString(); }
        }

        /// <summary>
        /// Returns the part of Target after its last backslash, so a\b\c gives c. It returns empty
        /// for a null or whitespace Target.
        /// </summary>
        public string ProjectTarget
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Target))
                {
                    return string.Empty;
                }

                // With no backslash LastIndexOf returns -1, so index becomes 0 and the whole
                // Target is kept.
                var index = Target.LastIndexOf("\\", StringComparison.Ordinal) + 1;
                // A trailing backslash makes index equal Length, so a\ gives index 2 and an empty
                // result.
                return Target.Length > index ? Target.Substring(index) : string.Empty;
            }
        }

        public BuildEventType EventType { get; set; }

        public string PublishKey { get; set; }
    }
}
