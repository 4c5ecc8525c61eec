/*
 * Whether a permission category applies license-wide or to one project.
 */
namespace TELTATRO.CloudKit.Domain.Permissions
{
    public enum PermissionCategoryLevelType
    {
        LicenseLevel = 0,
        
        ProjectLevel = 1
    }
}
