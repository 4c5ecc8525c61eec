/*
 * One user's view of a message, with read and archived flags.
 */
using TELTATRO.CloudKit.Models.Identity;

namespace TELTATRO.CloudKit.Models.Messaging
{
    public class UserMessageModel
    {
        public UserSimplifiedModel User { get; set; }
        public MessageModel Message { get; set; }

        public bool IsRead { get; set; }

        public bool IsArchived { get; set; }
    }
}
