namespace TELTATRO.CloudKit.Domain.SourceControl
{
    #region || Using ||

    #endregion

    /// <summary>
    /// The access level.
    /// </summary>
    public enum AccessLevel
    {
        /// <summary>
        /// Can access to issues.
        /// </summary>
        Guest = 10,

        /// <summary>
        /// Can view the code.
        /// </summary>
        Reporter = 20,

        /// <summary>
        /// Can push code.
        /// </summary>
        Developer = 30,

        /// <summary>
        /// Can update all.
        /// </summary>
        Master = 40,

        /// <summary>
        /// Can fully manage the system.
        /// </summary>
        Owner = 50,
    }
}
