namespace TELTATRO.CloudKit.Models.Subscriptions
{
    using TELTATRO.CloudKit.Models.Auditing;

    /// <summary>
    /// Links a user to an audit category; CategoryId and Category describe the same category.
    /// </summary>
    public class SubscriptionModel
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the model id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the category id
        /// </summary>
        public int CategoryId { get; set; }

        /// <summary>
        /// Gets or sets the audit category
        /// </summary>
        public AuditCategoryModel Category { get; set; }

        #endregion
    }
}
