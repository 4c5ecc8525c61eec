/*
 * Project entity owned by one license, carrying its name, description, vanity container and
 * domain, source control settings, avatar, status, initials and a ProjectInfo summary row. Builds,
 * output targets and groups, publish events and tasks hang off it as collections. Team and user
 * membership go through the ProjectTeam and ProjectUser join rows.
 */
#region

using System.Collections.Generic;
using TELTATRO.CloudKit.Domain.Builds;
using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Domain.SourceControl;
using TELTATRO.CloudKit.Domain.Tasks;

#endregion

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class Project : Entity
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string VanityContainerName { get; set; }

        public string VanityDomain { get; set; }

        /// <summary>
        /// This is the only virtual member, so only it can be overridden in a subclass.
        /// </summary>
        public virtual string Color { get; set; }

        public ScmProjectProperties SourceControl { get; set; }

        public Avatar Avatar { get; set; }

        public int LicenseId { get; set; }

        public License License { get; set; }

        public ProjectInfo ProjectInfo { get; set; }

        public ProjectStatus Status { get; set; }

        public ICollection<Build> Builds { get; set; }

        public ICollection<OutputTarget> OutputTargets { get; set; }

        public ICollection<OutputTargetGroup> OutputTargetGroups { get; set; }

        public ICollection<ProjectTeam> ProjectTeams { get; set; }

        public ICollection<ProjectUser> ProjectUsers { get; set; }

        public ICollection<PublishEvent> PublishEvents { get; set; }

        public ICollection<TaskObject> Tasks { get; set; }

        public string Initials { get; set; }
    }
}
