/*
 * Carries the email and name fields of one user in a bulk upload.
 */
namespace TELTATRO.CloudKit.Models.Identity
{
    public class BulkUploadUserModel
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
