/*
 * Build event payload with an event type, a header, optional log and stats parts, and nullable Dx,
 * V and Max values.
 */
using TELTATRO.CloudKit.Domain.Builds.Config;

namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildNotificationDataModel
    {
        public BuildEventType EventType { get; set; }

        public BuildNotificationHeaderModel Header { get; set; }

        public BuildHeaderLogModel BuildLog { get; set; }

        public BuildHeaderStatsModel BuildStat { get; set; }

        public int? Dx { get; set; }

        public int? V { get; set; }

        public int? Max { get; set; }
    }
}
