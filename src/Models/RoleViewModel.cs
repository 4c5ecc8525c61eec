namespace TELTATRO.CloudKit.Models
{
    /// <summary>
    /// Model representing a role.
    /// </summary>
    public class RoleViewModel
    {
        #region Declarations

        /// <summary>
        /// Gets or sets the role id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the role
        /// </summary>
        public string Name { get; set; }

        #endregion
    }
}
