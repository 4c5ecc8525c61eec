namespace TELTATRO.CloudKit.Models.Team
{
    using TELTATRO.CloudKit.Models.Identity;

    /// <summary>
    /// Simplified version of a team user
    /// </summary>
    public class TeamSimplifiedUserModel
    {
        #region Declarations

        /// <summary>
        /// the id of the team
        /// </summary>
        public int TeamId { get; set; }

        /// <summary>
        /// the id of the user
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// the user
        /// </summary>
        public UserSimplifiedModel User { get; set; }

        #endregion
    }
}
