/*
 * Slimmer build shape than BuildModel with publish key, simplified project, output target, default
 * flag and time, URL, and build and creation times. It has no VM, storage or user fields.
 */
#region

using System;
using TELTATRO.CloudKit.Models.Project;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class LiveBuildModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        public string PublishKey { get; set; }

        public int ProjectId { get; set; }

        public ProjectSimplifiedModel Project { get; set; }

        public OutputTargetModel OutputTarget { get; set; }

        public bool IsDefault { get; set; }

        public DateTime? SetAsDefaultOn { get; set; }

        public string BuildUrl { get; set; }

        public DateTime? BuildedOn { get; set; }

        public DateTime? CreatedOn { get; set; }
    }
}
