namespace TELTATRO.CloudKit.Domain.Auth
{
    #region || Using ||

    #endregion

    /// <summary>
    ///    Enumeration containing the application types.
    /// </summary>
    public enum ApplicationTypes
    {
        /// <summary>
        /// Browser-based client.
        /// </summary>
        JavaScript = 0,
        /// <summary>
        /// Native client that can keep a secret.
        /// </summary>
        NativeConfidential = 1
    }
}
