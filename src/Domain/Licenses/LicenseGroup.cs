/*
 * Seats of one license for one LicenseGroupType with a MaxSeats limit; LicenseUser.IsCountedUser
 * counts every status except Deactivate.
 */
namespace TELTATRO.CloudKit.Domain.Licenses
{
    #region || Using ||

    using System.Collections.Generic;

    #endregion

    public class LicenseGroup : Entity
    {
        public LicenseGroupType LicenseGroupType { get; set; }

        public int MaxSeats { get; set; }

        public int LicenseId { get; set; }

        public License License { get; set; }

        public virtual ICollection<LicenseUser> LicenseUsers { get; set; }
    }
}
