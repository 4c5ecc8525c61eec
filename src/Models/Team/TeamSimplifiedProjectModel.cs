namespace TELTATRO.CloudKit.Models.Team
{
    using TELTATRO.CloudKit.Models.Project;


    /// <summary>
    /// Simplified version of a team project
    /// </summary>
    public class TeamSimplifiedProjectModel
    {
        #region Declarations

        /// <summary>
        /// the id of the team
        /// </summary>
        public int TeamId { get; set; }

        /// <summary>
        /// the id of the project
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// the project
        /// </summary>
        public ProjectSimplifiedModel Project { get; set; } 

        #endregion
    }
}
