using System.ComponentModel;

namespace TELTATRO.CloudKit.Domain.Licenses
{
    #region || Using ||

   #endregion 

    /// <summary>
    /// A license user status type as an enumeration.
    /// </summary>
    public enum LicenseUserStatus
    {
        /// <summary>
        /// Value zero, the default for an unset field. It is the only status that
        /// LicenseUser.IsCountedUser excludes from the seat count.
        /// </summary>
        [Description("Deactivated")] Deactivate = 0,

        /// <summary>
        /// Counted against seats.
        /// </summary>
        [Description("Active")] Active = 1,

        /// <summary>
        /// Invited users also count as seats.
        /// </summary>
        [Description("Invited")] Invite = 2,

        /// <summary>
        /// Shut out of the license; the only status LicenseUserModel.IsActive treats as inactive.
        /// </summary>
        [Description("Banned")] Banned = 3
    }
}
