/*
 * Project base fields and status with simplified team and user links, matching the dashboard model
 * plus a nullable user-access flag.
 */
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudKit.Models.Build;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectSimplifiedWithTeamAndUserModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Initials { get; set; }
        public string Description { get; set; }
        public string AvatarUrl { get; set; }
        public string Color { get; set; }
        public string VanityContainerName { get; set; }
        public string VanityDomain { get; set; }
        public int? SourceControlProjectId { get; set; }
        public int LicenseId { get; set; }
        public bool IsDeleted { get; set; }

        public ProjectStatus Status { get; set; }
        /// <summary>
        /// Nullable, so the access flag can stay unset as well as be true or false.
        /// </summary>
        public bool? UserHasAccess { get; set; }
        public string StatusDisplay { get; set; }


        public ICollection<ProjectSimplifiedTeamModel> ProjectTeams { get; set; }
        public ICollection<ProjectSimplifiedUserModel> ProjectUsers { get; set; }
    }
}
