namespace TELTATRO.CloudKit.Models.Team
{
    using System.Collections.Generic;
    using TELTATRO.CloudKit.Models.Identity;

    /// <summary>
    /// Team with its members and projects
    /// </summary>
    public class TeamWithUsersAndProjectsModel : TeamModel
    {
        #region Declarations

        /// <summary>
        /// the team members
        /// </summary>
        public ICollection<UserSimplifiedModel> Users { get; set; }

        /// <summary>
        /// the projects for the team
        /// </summary>
        public ICollection<TeamSimplifiedProjectModel> TeamProjects { get; set; }

        #endregion
    }
}
