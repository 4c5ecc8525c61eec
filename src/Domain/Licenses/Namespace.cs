namespace TELTATRO.CloudKit.Domain.Licenses
{
    #region || Using ||

    using System;

    #endregion

    /// <summary>
    /// Source control namespace class.
    /// </summary>
    public class Namespace : Entity
    {
        #region Properties

        /// <summary>
        /// Gets or sets the namespace name.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// Gets or sets the namespace password.
        /// </summary>
        public String Password { get; set; }

        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Numeric user id on the source control side, separate from the string Name and UserName
        /// above. It is an int, so it cannot hold the string ids used by Identity.User.
        /// </summary>
        public int GitUserId { get; set; }

        #endregion
    }
}
