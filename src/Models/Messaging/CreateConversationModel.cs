/*
 * Request to start a conversation, with the owner id, an optional team id, the recipient ids and
 * the first message body.
 */
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Team;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Messaging
{
    public class CreateConversationModel
    {
        public string OwnerId { get; set; }
        public int? TeamId { get; set; }
        public ICollection<string> RecipientIds { get; set; }
        public string Body { get; set; }
    }
}
