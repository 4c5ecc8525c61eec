/*
 * Pairs a user id with a role id, both held as strings.
 */
namespace TELTATRO.CloudKit.Models.Identity
{
    public class IdentityUserRole
    {
        string UserId { get; set; }
        string RoleId { get; set; }
    }
}
