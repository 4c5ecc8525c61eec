/*
 * Defines the enums for project binding: one chooses between creating a new cloud project and
 * reusing an existing one, the other lists bind failure codes.
 */
namespace TELTATRO.CloudKit
{
    public enum BindProjectType
    {
        CreateNewProject,
        ExistingProject
    }

    public enum BindProjectErrorCodes
    {
        /// <summary>
        /// As the zero value, None is what an unassigned ErrorCode reads as.
        /// </summary>
        None,

        // typical local error codes
        SshKeysNotGenerated,
        SshKeyNotSent,
        CloudProjectNotCreated,
        CloudGitRepoNoCreated,
        CloudUnableToGetRepository,
        LocalStageFilesFailed,
        FailedToCreateSourceControlProvider,
    }

}
