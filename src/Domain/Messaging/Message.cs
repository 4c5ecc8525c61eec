/*
 * One message in a conversation, holding its sender and body text, attached file assets, and
 * per-user UserMessage rows that keep each user's read and archived flags.
 */
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Messaging
{
    public class Message : Entity
    {
        public string SenderId { get; set; }

        public User Sender { get; set; }

        public int ConversationId { get; set; }

        public Conversation Conversation { get; set; }

        public string Body { get; set; }

        public ICollection<MessageAsset> MessageAssets { get; set; }

        public ICollection<UserMessage> UserMessages { get; set; }
    }
}
