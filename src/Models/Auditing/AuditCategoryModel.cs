/*
 * Transfer shape for an audit category holding id, name, title, sort order, visibility, license
 * group and optional parent id, with no navigation properties.
 */
using TELTATRO.CloudKit.Domain;

namespace TELTATRO.CloudKit.Models.Auditing
{
    public class AuditCategoryModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Title { get; set; }

        public byte Order { get; set; }

        public bool Visible { get; set; }

        public LicenseGroupType LicenseGroupType { get; set; }

        public int? ParentCategoryId { get; set; }
    }
}
