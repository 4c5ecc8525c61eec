namespace TELTATRO.CloudKit.Domain.Projects
{
    #region || Using ||

    #endregion

    /// <summary>
    /// Enumeration containing the project status values.
    /// </summary>
    public enum ProjectStatus
    {
        /// <summary>
        /// Zero is the default, so a project whose status was never set reads as Archived.
        /// </summary>
        Archived = 0,
        Activated = 1,
        Locked = 2,
        Completed = 3
    }
}
