/*
 * Team within a license with a name, description, avatar, initials, member users, project links
 * and the user who created it.
 */
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Domain.Projects;

namespace TELTATRO.CloudKit.Domain
{
    public class Team : Entity
    {
        public string Name { get; set; }

        public int LicenseId { get; set; }

        public string Description { get; set; }

        public Avatar Avatar { get; set; }

        public License License { get; set; }

        public ICollection<User> Users { get; set; }

        public ICollection<ProjectTeam> TeamProjects { get; set; }

        public User CreatedBy { get; set; }

        /// <summary>
        /// Nullable, so a team may have no recorded creator.
        /// </summary>
        public int? CreatedById { get; set; }

        public string Initials { get; set; }
    }
}
