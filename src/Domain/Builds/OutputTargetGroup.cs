namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    using System.Collections.Generic;

    using Projects;

    #endregion

    /// <summary>
    /// Named set of output targets inside one project. A target can belong to several groups, and
    /// each group belongs to exactly one project through ProjectId.
    /// </summary>
    public class OutputTargetGroup : Entity
    {
        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the project id.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        ///     Gets or sets the project.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        ///     Gets or sets the output targets.
        /// </summary>
        public ICollection<OutputTarget> OutputTargets { get; set; }
    }
}
