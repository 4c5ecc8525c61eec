namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    using System.Collections.Generic;

    using Projects;

    #endregion

    /// <summary>
    ///     Target Folder class
    /// </summary>
    public class OutputTargetFolder : Entity
    {
        #region Properties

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
        ///   Gets or sets the parent folder id.
        /// </summary>
        public int? ParentOutputTargetFolderId { get; set; }

        /// <summary>
        ///   Gets or sets the parent folder.
        /// </summary>
        public OutputTargetFolder ParentOutputTargetFolder { get; set; }

        /// <summary>
        ///     Gets or sets the OutputTargets.
        /// </summary>
        public ICollection<OutputTarget> OutputTargets { get; set; }

        /// <summary>
        ///     Gets or sets the folders.
        /// </summary>
        public ICollection<OutputTargetFolder> OutputTargetFolders { get; set; }

        #endregion
    }
}
