/*
 * Project fields without any collections, plus a nullable user-access flag; NotificationModel and
 * ProjectInfoModel use this form.
 */
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudKit.Models.Build;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectSimplifiedModel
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
        public string StatusDisplay { get; set; }
        /// <summary>
        /// Null leaves access unset, and true and false are the two set values.
        /// </summary>
        public bool? UserHasAccess { get; set; }
    }
}
