/*
 * Transfer shape for a build of one project's output target, holding the publish key, URL, VM,
 * Azure storage size, progress notification and timing. It records who created the build, set it
 * as default and kept it. Each of those actions has a user id and a simplified user model, and
 * default and keep also have a timestamp.
 */
#region

using System;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Project;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        public string PublishKey { get; set; }

        public int ProjectId { get; set; }

        public ProjectModel Project { get; set; }

        public OutputTargetModel OutputTarget { get; set; }

        public bool IsDefault { get; set; }

        public DateTime? SetAsDefaultOn { get; set; }

        public BuildProgressNotificationModel BuildProgressNotification { get; set; }

        public string BuildUrl { get; set; }

        public string VmInstanceName { get; set; }

        public int BuildVmId { get; set; }

        public long AzureStorageSize { get; set; }

        public DateTime? BuildedOn { get; set; }

        public DateTime? CreatedOn { get; set; }

        public string CreatedByUserId { get; set; }

        public UserSimplifiedModel CreatedByUser { get; set; }

        public string SetAsDefaultByUserId { get; set; }

        public UserSimplifiedModel SetAsDefaultByUser { get; set; }

        public bool IsKept { get; set; }

        public DateTime? SetKeepOn { get; set; }

        public string SetKeepByUserId { get; set; }

        public UserSimplifiedModel SetKeepByUser { get; set; }

        /// <summary>
        /// Unlike the other members it is virtual, so a subclass may override it.
        /// </summary>
        public virtual bool IsScheduled { get; set; }

        /// <summary>
        /// A long run length whose unit this type does not fix.
        /// </summary>
        public long RanFor { get; set; }
    }
}
