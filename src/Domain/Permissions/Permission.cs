/*
 * Grants a user one permission category, optionally scoped to a license, a project or both. Both
 * scope ids are nullable, so a row may carry either, both or neither.
 */
using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Domain.Projects;

namespace TELTATRO.CloudKit.Domain.Permissions
{
    public class Permission : Entity
    {
        public string UserId { get; set; }

        public User User { get; set; }

        public int? LicenseId { get; set; }

        public License License { get; set; }

        public int? ProjectId { get; set; }

        public Project Project { get; set; }

        public int PermissionCategoryId { get; set; }

        public PermissionCategory PermissionCategory { get; set; }
    }
}
