/*
 * Join row linking one user, keyed by a string id, to one audit category, keyed by an integer id.
 */
namespace TELTATRO.CloudKit.Domain.Auditing
{
    #region || Using ||

    using Identity;

    #endregion

    public class UserAuditCategory : Entity
    {
        public string UserId { get; set; }

        public virtual User User { get; set; }

        public int AuditCategoryId { get; set; }

        public virtual AuditCategory AuditCategory { get; set; }
    }
}
