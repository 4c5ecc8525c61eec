namespace TELTATRO.CloudKit.Domain
{
    #region || Using ||

    using System.ComponentModel;

    #endregion

    /// <summary>
    ///     Enumeration containing the user application roles.
    ///     *NOTE!* This Enumeration must match the role names of Admin/User...AppRoles in the DB....
    /// </summary>
    public enum UserAppRole
    {
        /// <summary>
        /// The system administrator.
        /// </summary>
        SystemAdmin = 0,

        /// <summary>
        /// The administrator.
        /// </summary>
        Admin = 1,

        /// <summary>
        /// A normal user.
        /// </summary>
        User = 2,

        /// <summary>
        /// The MAD administrator.
        /// </summary>
        MadAdmin = 3
    }

    /// <summary>
    ///     The online status of a user.
    /// </summary>
    public enum UserOnlineStatusType
    {
        /// <summary>
        /// Using is logged out or timed out.
        /// </summary>
        Offline = 0,

        /// <summary>
        /// User is online.
        /// </summary>
        Online = 1,

        /// <summary>
        /// User is online, but idle for a period.
        /// </summary>
        Away = 2
    }

    /// <summary>
    ///     Enumeration containing the types of tasks.
    /// </summary>
    public enum TaskType
    {
        /// <summary>
        /// Standard task .
        /// </summary>
        Standard = 0,

        /// <summary>
        /// A review package task.
        /// </summary>
        ReviewPackage = 1
    }

    /// <summary>
    /// An enumeration containing the statuses of a task.
    /// </summary>
    public enum TaskStatus
    {
        /// <summary>
        /// A sent task..
        /// </summary>
        Sent = 0,

        /// <summary>
        /// A task that has been received.
        /// </summary>
        Received = 1,

        /// <summary>
        /// A completed task.
        /// </summary>
        Completed = 2,

        /// <summary>
        /// A task that has been sent back to the user who created the task.
        /// </summary>
        SentBack = 3
    }

    /// <summary>
    /// An enumeration containing the priorities of a task.
    /// </summary>
    public enum TaskPriority
    {
        /// <summary>
        /// Low priority.
        /// </summary>
        Low = 0,

        /// <summary>
        /// Medium priority.
        /// </summary>
        Medium = 1,

        /// <summary>
        /// High level priority.
        /// </summary>
        High = 2
    }

    /// <summary>
    /// An enumeration containing the milestones of a task.
    /// </summary>
    public enum TaskMilestone
    {
        /// <summary>
        /// The task is yet to be done.
        /// </summary>
        ToDo = 0,

        /// <summary>
        /// The task is in progress.
        /// </summary>
        InProgress = 1,

        /// <summary>
        /// The task is completed.
        /// </summary>
        Completed = 2
    }


    ///<summary>
    ///Enumreration containing the types of claims.
    ///</summary>
    public enum ClaimType
    {
        // Project Level Claims
        ProjectOwner = 0,

        // License Level Claims
        Administrative = 1,
        /// <summary>
        /// License level claims run from 1 to 23; ProjectOwner (0), ProjectPush (24) and
        /// ProjectPull (25) are project level.
        /// </summary>
        Projects = 2,
        Builds = 3,
        Scans = 4,
        UserAdministration = 5,
        ManageTeamsProjects = 6,
        ServerManagement = 7,
        Purchasing = 8,
        ManageAllLicenseKeys = 9,
        /// <summary>
        /// Claim that allows editing every task, not only the holder's own.
        /// </summary>
        EditAllTasks = 10,
        DeleteUser = 11,
        DeleteProjects = 12,
        DeleteTeams = 13,
        UploadNewProjects = 14,
        UploadContent = 15,
        DownloadContent = 16,
        /// <summary>
        /// Build rights are split into running, managing, deleting and downloading, from 17 to 20.
        /// </summary>
        RunOrScheduleBuilds = 17,
        ManageBuilds = 18,
        DeleteBuilds = 19,
        DownloadBuilds = 20,
        /// <summary>
        /// Scan rights are split the same way, from 21 to 22. Viewing results has its own claim,
        /// ViewResults.
        /// </summary>
        RunOrScheduleScans = 21,
        ManageScans = 22,
        ViewResults = 23,
        /// <summary>
        /// Push and pull rights; the names equal the permission category names the server sends.
        /// </summary>
        ProjectPush = 24,
        ProjectPull = 25
    }

    /// <summary>
    /// The notification severity.
    /// </summary>
    public enum NotificationSeverity
    {
        /// <summary>
        /// Information only.
        /// </summary>
        Info = 0,

        /// <summary>
        /// A warning.
        /// </summary>
        Warning = 1,

        /// <summary>
        /// An error message.
        /// </summary>
        Error = 2,

        /// <summary>
        /// Critical error.
        /// </summary>
        CriticalError = 3
    }

    /// <summary>
    /// The audit severity.
    /// </summary>
    public enum AuditSeverity
    {
        /// <summary>
        /// Same names and numbers as NotificationSeverity, so a cast by value keeps the meaning
        /// between the two types.
        /// </summary>
        Info = 0,
        Warning = 1,
        Error = 2,
        /// <summary>
        /// Highest severity. Comparisons by number rank it above Error.
        /// </summary>
        CriticalError = 3
    }

    /// <summary>
    /// Status of license activation.
    /// </summary>
    public enum LicenseActivationType
    {
        /// <summary>
        /// License in pending state.
        /// </summary>
        Pending = 0,

        /// <summary>
        /// The license in an active state.
        /// </summary>
        Active = 1,

        /// <summary>
        /// The license in an inactive state.
        /// </summary>
        Inactive = 2,

        /// <summary>
        /// The license is switched off; its users are signed out.
        /// </summary>
        Disabled = 3
    }

    /// <summary>
    ///     Enumeration containing sources control access levels.
    /// </summary>
    public enum GitLabAccessLevel
    {
        /// <summary>
        /// The none.
        /// </summary>
        None = 0,

        /// <summary>
        /// The guest.
        /// </summary>
        Guest = 10,

        /// <summary>
        /// The reporter.
        /// </summary>
        Reporter = 20,

        /// <summary>
        /// The developer.
        /// </summary>
        Developer = 30,

        /// <summary>
        /// The master.
        /// </summary>
        Master = 40,

        /// <summary>
        /// The owner.
        /// </summary>
        Owner = 50
    }

    /// <summary>
    /// An enumeration containing the delivery types.
    /// </summary>
    public enum DeliveryType
    {
        /// <summary>
        /// The portal.
        /// </summary>
        Portal = 0,

        /// <summary>
        /// Email message.
        /// </summary>
        Email = 1
    }

    #region New enums for TELTATRO

    /// <summary>
    /// A license group type.
    /// </summary>
    public enum LicenseGroupType
    {
        /// <summary>
        /// Lowest seat type. The numbers match the first three ProjectRole values.
        /// </summary>
        ContributorReviewer = 0,
        /// <summary>
        /// Same number as ProjectRole.Author.
        /// </summary>
        Author = 1,
        /// <summary>
        /// Same number as ProjectRole.Admin. ProjectRole adds Owner at 3, which has no group type.
        /// </summary>
        Admin = 2
    }

    /// <summary>
    /// licese type enumeration.
    /// </summary>
    public enum LicenseType
    {
        /// <summary>
        /// The full license.
        /// </summary>
        Full = 0,

        /// <summary>
        /// The trial license.
        /// </summary>
        Trial = 1,

        /// <summary>
        /// The evaluation license.
        /// </summary>
        Evaluation = 2
    }

    /// <summary>
    ///  An enumeration containing the project role.
    /// </summary>
    public enum ProjectRole
    {
        /// <summary>
        /// Contributor reviewer project user.
        /// </summary>
        ContributorReviewer = 0,

        /// <summary>
        /// Author project user.
        /// </summary>
        Author = 1,

        /// <summary>
        /// Admin project user.
        /// </summary>
        Admin = 2,

        /// <summary>
        /// Owner project user.
        /// </summary>
        Owner = 3 // Owner is license owner.
    }

    #endregion
}
