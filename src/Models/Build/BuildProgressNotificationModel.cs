/*
 * Progress update for one build target with nullable Value, MaxValue and Dx, the parent target,
 * build id, publish key and start time.
 */
using System;

namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildProgressNotificationModel
    {
        public int Id { get; set; }

        public string Target { get; set; }

        public string ParentTarget { get; set; }

        public int BuildId { get; set; }

        public int? Value { get; set; }

        public int? MaxValue { get; set; }

        public int? Dx { get; set; }

        public string PublishKey { get; set; }

        public DateTime StartTime { get; set; }
    }
}
