/*
 * Project as shown in a list, with the base fields and status, storage info, last build, last
 * published build, last activity, teams and users, and a user-access flag.
 */
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudKit.Models.Build;
using TELTATRO.CloudKit.Models.Notifications;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ListProjectModel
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
        /// StatusDisplay is a separate string, and nothing here derives it from Status.
        /// </summary>
        public string StatusDisplay { get; set; }

        public ProjectInfoModel ProjectInfo { get; set; }
        public ProjectDashboardBuildModel LastBuild { get; set; } 
        public LiveBuildModel LastPublishedBuild  { get; set; } 
        public NotificationModel LastActivity { get; set; } 
        public ICollection<ProjectSimplifiedTeamModel> ProjectTeams { get; set; }
        public ICollection<ProjectSimplifiedUserModel> ProjectUsers { get; set; }
        /// <summary>
        /// Nullable, so the flag can be left unset as well as true or false.
        /// </summary>
        public bool? UserHasAccess { get; set; }
    }
}
