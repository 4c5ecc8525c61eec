/*
 * Row form of a conversation for listings, with the owner, last message date, optional team,
 * unread count, subject and the opposite user, but no message list.
 */
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Team;
using System;

namespace TELTATRO.CloudKit.Models.Messaging
{
    public class ConversationListModel
    {
        public int Id { get; set; }
        public UserSimplifiedModel Owner { get; set; }
        public int LicenseId { get; set; }
        public DateTime LastMessageDate { get; set; }
        public int? TeamId { get; set; }
        public TeamModel Team { get; set; }
        public int CountUnreaded { get; set; }
        public string Subject { get; set; }
        public UserSimplifiedModel UserOpponent { get; set; }
    }
}
