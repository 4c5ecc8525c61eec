/*
 * Numeric visibility levels that match GitLab's 0, 10 and 20 scale.
 */
namespace TELTATRO.CloudKit.Models.SourceControl
{
    public enum GitLabProjectVisibility
    {
        Private = 0,
        Internal = 10,
        Public = 20
    }
}
