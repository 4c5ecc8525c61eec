namespace TELTATRO.CloudKit.Domain.Auditing
{
    #region || Using ||

    using System.Collections.Generic;

    using Subscriptions;

    #endregion

    /// <summary>
    /// Node in a tree of audit categories. Subscriptions attach to a category.
    /// </summary>
    public class AuditCategory : Entity
    {
        /// <summary>
        /// Gets or sets the machine readable category name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the human readable category title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Null for a top level category. No check here stops a category from naming itself or
        /// forming a cycle.
        /// </summary>
        public int? ParentCategoryId { get; set; }

        public AuditCategory ParentCategory { get; set; }
        /// <summary>
        /// Sort position among siblings. The byte type limits it to 0 to 255.
        /// </summary>
        public byte Order { get; set; }

        public bool Visible { get; set; }
        /// <summary>
        /// Seat type the category is tied to, so a category can be matched to license group types.
        /// </summary>
        public LicenseGroupType LicenseGroupType { get; set; }

        /// <summary>
        /// Gets or sets the subscriptions.
        /// </summary>
        public ICollection<Subscription> Subscriptions { get; set; }
    }
}
