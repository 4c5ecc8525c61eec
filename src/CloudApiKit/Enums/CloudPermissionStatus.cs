namespace TELTATRO.CloudApiKit.Enums
{
    /// <summary>
    /// Outcome of a push or pull permission check.
    /// </summary>
    public enum CloudPermissionStatus
    {
        Allowed,
        Forbidden,
        NotLoggedIn,
        Expired,
        UserNotAssignedToProject,
        ProjectComplete,
        ProjectArchived,
        InsufficientCentralStorage
    }
}
