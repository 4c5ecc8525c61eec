/*
 * Describes a license group by its type, the owning license's id, keys and company name, its seat
 * limit and its license users.
 */
using TELTATRO.CloudKit.Domain;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.License
{
    /// <summary>
    /// Represents a view model for a license group
    /// </summary>
    public class LicenseGroupModel
    {
        public int Id { get; set; }
        public LicenseGroupType LicenseGroupType { get; set; }
        /// <summary>
        /// Computed on each read rather than stored, so it follows LicenseGroupType and is true
        /// only for the Admin group type.
        /// </summary>
        public bool IsProjectAdmin { get { return LicenseGroupType == LicenseGroupType.Admin; } }
        public int LicenseId { get; set; }
        public string LicenseKey { get; set; }
        public string LicenseShortKey { get; set; }
        public string LicenseCompanyName { get; set; }
        public int MaxSeats { get; set; }
        public ICollection<LicenseUserModel> LicenseUsers { get; set; }
    }
}
