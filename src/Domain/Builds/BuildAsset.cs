namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    #endregion

    /// <summary>
    ///     Build asset
    /// </summary>
    public class BuildAsset : Asset
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the build id.
        /// </summary>
        public int BuildId { get; set; }

        /// <summary>
        ///     Gets or sets the build.
        /// </summary>
        public Build Build { get; set; }

        #endregion
    }
}
