/*
 * Per-project statistics covering build and target counts, file sizes and counts by kind, team and
 * member totals, timestamps and a simplified project.
 */
using TELTATRO.CloudKit.Domain.Projects;
using System;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectInfoModel
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public int TotalBuilds { get; set; }
        public int TotalStoredBuilds { get; set; }
        public int TotalLiveBuilds { get; set; }
        public int TotalTargets { get; set; }
        /// <summary>
        /// Sizes are long and counts are int, so sizes beyond the int range still fit; no total
        /// here is computed from its parts, and each is stored as set.
        /// </summary>
        public long TotalGitFilesSize { get; set; }
        public long TotalAzureFilesSize { get; set; }
        public long TotalBuildsSize { get; set; }
        public long ResourceFileSize { get; set; }
        public int ResourceFileCount { get; set; }
        public long TopicFileSize { get; set; }
        public int TopicFileCount { get; set; }
        public long ProjectFileSize { get; set; }
        public int ProjectFileCount { get; set; }
        public long TotalSourceFileSize { get; set; }
        public int TotalSourceFileCount { get; set; }
        /// <summary>
        /// Not computed in this kit; the server fills it.
        /// </summary>
        public long TotalProjectStorage { get; set; }
        /// <summary>
        /// TotalFilesCount is stored apart from the per-kind counts, and no sum is kept in step
        /// with them here.
        /// </summary>
        public int TotalFilesCount { get; set; }
        public int TotalTeamsCount { get; set; }
        public int TotalMembers { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public ProjectSimplifiedModel Project { get; set; }
    }
}
