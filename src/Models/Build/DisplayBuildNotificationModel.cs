/*
 * Groups a build with one notification and one progress notification for display.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class DisplayBuildNotificationModel
    {
        public BuildModel Build { get; set; }

        public BuildNotificationModel BuildNotification { get; set; }

        public BuildProgressNotificationModel BuildProgressNotification { get; set; }
    }
}
