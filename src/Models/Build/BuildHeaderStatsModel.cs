/*
 * Pairs a build notification header with warning and error stats.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildHeaderStatsModel
    {
        public BuildNotificationHeaderModel Header { get; set; }

        public BuildStatsModel BuildStats { get; set; }
    }
}
