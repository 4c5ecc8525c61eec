namespace TELTATRO.CloudKit.Models.Team
{
    using TELTATRO.CloudKit.Models.Identity;
    using System.Collections.Generic;

    /// <summary>
    /// ViewModel for a Team.
    /// This should be everything related to a Team.
    /// Used in the Team dashboard and for linking a user to a license
    /// </summary>
    public class TeamUserModel : TeamModel
    {
        #region Declarations

        /// <summary>
        /// Gets the users in the team
        /// </summary>
        public ICollection<UserSimplifiedModel> Users { get; set; }

        #endregion
    }
}
