/*
 * Permission entry with an id and its category id.
 */
namespace TELTATRO.CloudKit.Models.Permissions
{
    public class PermissionModel
    {
        public int Id { get; set; }
        public int PermissionCategoryId { get; set; }
    }
}
