/*
 * Project fields for a dashboard: the same base fields and status as the other project models,
 * with simplified teams and users but no build or info data.
 */
using TELTATRO.CloudKit.Domain.Projects;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectDashboardModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string AvatarUrl { get; set; }
        public string Color { get; set; }
        public string Initials { get; set; }
        public string VanityContainerName { get; set; }
        public string VanityDomain { get; set; }
        public int? SourceControlProjectId { get; set; }
        public int LicenseId { get; set; }
        public bool IsDeleted { get; set; }

        public ProjectStatus Status { get; set; }

        public string StatusDisplay { get; set; }

        /// <summary>
        /// Team and user links use the simplified models, each carrying ids with a team model or a
        /// simplified user.
        /// </summary>
        public ICollection<ProjectSimplifiedTeamModel> ProjectTeams { get; set; }
        public ICollection<ProjectSimplifiedUserModel> ProjectUsers { get; set; }
    }
}
