/*
 * Pairs a build notification header with log data and a message.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildHeaderLogModel
    {
        public BuildNotificationHeaderModel Header { get; set; }

        public LogDataModel Log { get; set; }

        public string Message { get; set; }
    }
}
