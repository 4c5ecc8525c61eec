namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    #endregion
    using System;
    using System.Collections.Generic;

    using Projects;

    /// <summary>
    ///     Build class
    /// </summary>
    public class Build : Entity
    {
        #region Properties

        /// <summary>
        /// Gets or sets the publish key.
        /// </summary>
        public string PublishKey { get; set; }

        /// <summary>
        ///     Gets or sets the project id.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        ///     Gets or sets the project.
        /// </summary>
        public Project Project { get; set; }

        /// <summary>
        ///     Gets or sets the OutputTarget.
        /// </summary>
        public OutputTarget OutputTarget { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether is default.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        ///     Gets or sets the set as default on.
        /// </summary>
        public DateTime? SetAsDefaultOn { get; set; }

        /// <summary>
        /// Gets or sets the build VM identifier.
        /// </summary>
        public int? BuildVmId { get; set; }

        /// <summary>
        /// Gets or sets the build VM.
        /// </summary>
        public BuildVm BuildVm { get; set; }

        /// <summary>
        /// Gets or sets the size of the storage in Azure Blob Storage.
        /// </summary>
        public long AzureStorageSize { get; set; }

        /// <summary>
        /// Gets or sets the created by user id.
        /// </summary>
        public string CreatedByUserId { get; set; }

        /// <summary>
        /// Gets or sets the created by user.
        /// </summary>
        public Identity.User CreatedByUser { get; set; }

        /// <summary>
        ///     Gets or sets the build assets.
        /// </summary>
        public ICollection<BuildAsset> Assets { get; set; }

        /// <summary>
        /// Gets or sets the build notification.
        /// </summary>
        public ICollection<BuildNotification> Notifications { get; set; }

        /// <summary>
        /// Gets or sets the build progress notifications.
        /// </summary>
        public ICollection<BuildProgressNotification> BuildProgressNotifications { get; set; }

        #endregion
    }
}
