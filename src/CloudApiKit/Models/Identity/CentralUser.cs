/*
 * A plain data class for the signed-in user as the license data carries it, reached through
 * CentralLicenseUser.User. Every member is a settable property with no logic. The avatar's address
 * and its fetched image bytes are held in separate members.
 */
using System.Collections.Generic;
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Models.Identity;

namespace TELTATRO.CloudApiKit.Models.Identity
{
    /// <summary>
    /// The signed-in user as the license data sends it.
    /// </summary>
    public class CentralUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// The stored picture's record; ModelConversionExtensions.ToAvatarModel copies its Url into
        /// an AvatarModel.
        /// </summary>
        public Avatar Avatar { get; set; }

        /// <summary>
        /// Avatar picture, fetched separately.
        /// </summary>
        public byte[] AvatarImage { get; set; }
        public string Biography { get; set; }
        public string Location { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
        public string SecondaryEmail { get; set; }
        public UserOnlineStatusType OnlineStatus { get; set; }
        public IList<IdentityUserRole> Roles { get; set; }
        public IList<PhoneNumberModel> PhoneNumbers { get; set; }
        public List<string> CentralRoles { get; set; }
        public string Initials { get; set; }
    }
}
