/*
 * One claim held by a user: a ClaimType kind plus a free-form string value, stored with its own
 * integer Id.
 */
namespace TELTATRO.CloudKit.Domain.Auth
{
    #region || Using ||


    #endregion

    public class MadClaim
    {
        #region Properties

        public int Id { get; set; }
        public string UserId { get; set; }

        public ClaimType ClaimType { get; set; }
        public string ClaimValue { get; set; }

        #endregion
    }
}
