/*
 * Carries one analyzer notification with its process status and state, message texts, file
 * location given as line, character index and length, counts of warnings, errors and ignored
 * warnings, start time, subsystem and error id. It mirrors BuildNotificationModel but has no build
 * id, targets or publish key.
 */
using System;

using TELTATRO.CloudKit.Domain.Analyzer;
using TELTATRO.CloudKit.Domain.Builds.Config;

namespace TELTATRO.CloudKit.Models.Build
{
    public class AnalyzerNotificationModel
    {
        public int Id { get; set; }

        public NotificationTarget NotificationTarget { get; set; }

        public ProcessStatus ProcessStatus { get; set; }

        public ProcessState ProcessState { get; set; }

        public string Message { get; set; }

        public string Notification { get; set; }

        public string LongMessage { get; set; }

        public string File { get; set; }

        public string OutputPath { get; set; }

        public AnalyzerNotificationType NotificationType { get; set; }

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
        /// Text of the ProcessState enum name. It is computed on every read and has no setter, so
        /// it always matches the enum.
        /// </summary>
        public string StateDisplayName
        {
            get { return ProcessState.ToString(); }
        }

        /// <summary>
        /// Same for ProcessStatus. Nothing is cached, so it changes whenever the status changes.
        /// </summary>
        public string StatusDisplayName
        {
            get { return ProcessStatus.ToString(); }
        }
    }
}
