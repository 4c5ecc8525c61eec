namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    using System.Collections.Generic;

    using Projects;

    #endregion

    /// <summary>
    ///     OutputTarget class
    /// </summary>
    public class OutputTarget : Entity
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        ///     Gets or sets the target type identifier.
        /// </summary>
        public int? OutputTargetTypeId { get; set; }

        /// <summary>
        ///     Gets or sets the target type.
        /// </summary>
        public OutputTargetType OutputTargetType { get; set; }

        /// <summary>
        ///     Gets or sets the build schedule identifier.
        /// </summary>
        public int? BuildScheduleId { get; set; }

        /// <summary>
        ///     Gets or sets the build schedule.
        /// </summary>
        public BuildSchedule BuildSchedule { get; set; }

        /// <summary>
        ///   Gets or sets the parent folder id.
        /// </summary>
        public int? ParentOutputTargetFolderId { get; set; }

        /// <summary>
        ///   Gets or sets the parent folder.
        /// </summary>
        public OutputTargetFolder ParentOutputTargetFolder { get; set; }

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        ///     Gets or sets the publish startup file.
        /// </summary>
        public string PublishStartupFile { get; set; }

        /// <summary>
        ///     Gets or sets the output target groups.
        /// </summary>
        public ICollection<OutputTargetGroup> OutputTargetGroups { get; set; }

        /// <summary>
        /// Project users linked to this target for the build log widget. This is a many-to-many
        /// link, separate from OutputTargetGroups, so removing a target affects both sets of links.
        /// Removing a user from this collection only unlinks the widget entry and leaves the user's
        /// project membership untouched.
        /// </summary>
        public ICollection<ProjectUser> ProjectUsersForBuildLogWidget { get; set; }

        #endregion
    }
}
