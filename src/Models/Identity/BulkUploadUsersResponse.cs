/*
 * Returns the outcome of a bulk upload as four user lists: new, already on the license, invalid
 * email, and over the seat limit.
 */
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Identity
{
    public class BulkUploadUsersResponse
    {
        public List<BulkUploadUserModel> NewUsers { get; set; }
        public List<BulkUploadUserModel> UsersAlreadyOnLicense { get; set; }
        public List<BulkUploadUserModel> InvalidEmailUsers { get; set; }
        public List<BulkUploadUserModel> UsersOverSeatLimit { get; set; }
    }
}
