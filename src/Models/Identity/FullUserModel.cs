using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Domain.Licenses;

namespace TELTATRO.CloudKit.Models.Identity
{
    /// <summary>
    /// adds LicenseType to the UserModel
    /// </summary>
    public class FullUserModel : UserModel
    {
        /// <summary>
        /// Named LicenseType but holds a LicenseGroupType value.
        /// </summary>
        public LicenseGroupType LicenseType { get; set; }
    }
}
