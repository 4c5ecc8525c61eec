/*
 * Permission category that can nest under a parent, with title, description, visibility and
 * default flags, level type and license group type.
 */
namespace TELTATRO.CloudKit.Domain.Permissions
{
    public class PermissionCategory : Entity
    {
        public string Name { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public int? ParentCategoryId { get; set; }

        public PermissionCategory ParentCategory { get; set; }

        /// <summary>
        /// Stored as a byte, so sort positions run from 0 to 255.
        /// </summary>
        public byte Order { get; set; }

        public bool Visible { get; set; }

        public bool ShowAsDefault { get; set; }

        public PermissionCategoryLevelType LevelType { get; set; }

        public LicenseGroupType LicenseGroupType { get; set; }
    }
}
