/*
 * Header fields for a build notification: a string id, a process id, a target and a parent target.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildNotificationHeaderModel
    {
        public string Id { get; set; }

        public int ProcessId { get; set; }

        public string Target { get; set; }

        public string ParentTarget { get; set; }
    }
}
