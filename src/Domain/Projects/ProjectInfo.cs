/*
 * Per-project summary row holding counts of builds, live builds, targets, files, teams and
 * members, sizes of Git and Azure files, and an UpdatedOn stamp.
 */
using System;

using TELTATRO.CloudKit.Domain.Permissions;

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class ProjectInfo : Entity
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int ProjectId { get; set; }

        public int TotalBuilds { get; set; }

        public int TotalLiveBuilds { get; set; }

        public int TotalTargets { get; set; }

        /// <summary>
        /// Both sizes are long, so values above Int32.MaxValue fit.
        /// </summary>
        public long TotalGitFilesSize { get; set; }

        public long TotalAzureFilesSize { get; set; }

        public int TotalFilesCount { get; set; }

        public int TotalTeamsCount { get; set; }

        public int TotalMembers { get; set; }

        public DateTime UpdatedOn { get; set; }

        public Project Project { get; set; }
    }
}
