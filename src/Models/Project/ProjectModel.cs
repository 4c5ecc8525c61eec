/*
 * Full project form with the base fields and status, full team and user link models, and the
 * output targets and output target folders.
 */
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudKit.Models.Build;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
        public string Description { get; set; }
        public string AvatarUrl { get; set; }
        public string Color { get; set; }
        public string VanityContainerName { get; set; }
        public string VanityDomain { get; set; }
        /// <summary>
        /// SourceControlProjectId is nullable, so a project may have no source-control project.
        /// </summary>
        public int? SourceControlProjectId { get; set; }
        public int LicenseId { get; set; }
        public bool IsDeleted { get; set; }

        public ProjectStatus Status { get; set; }

        public string StatusDisplay { get; set; }

        /// <summary>
        /// ProjectTeamModel links back to ProjectModel, so a team link and its project can point at
        /// each other.
        /// </summary>
        public ICollection<ProjectTeamModel> ProjectTeams { get; set; }
        public ICollection<ProjectUserModel> ProjectUsers { get; set; }
        public ICollection<OutputTargetModel> OutputTargets { get; set; }
        public ICollection<OutputTargetFolderModel> OutputTargetFolders { get; set; }

    }
}
