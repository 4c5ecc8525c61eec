/*
 * Links one user to one message and keeps that user's own read and archived flags.
 */
using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Messaging
{
    public class UserMessage : Entity
    {
        public string UserId { get; set; }

        public User User { get; set; }

        public int MessageId { get; set; }

        public Message Message { get; set; }

        public bool IsRead { get; set; }

        public bool IsArchived { get; set; }
    }
}
