/*
 * Conversation under one license with an owner, an optional team, participants and its messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.Licenses;

namespace TELTATRO.CloudKit.Domain.Messaging
{
    public class Conversation : Entity
    {
        public License License { get; set; }

        public int LicenseId { get; set; }

        public string OwnerId { get; set; }

        public User Owner { get; set; }

        public DateTime LastMessageDate { get; set; }

        public int? TeamId { get; set; }

        public Team Team { get; set; }

        public ICollection<Message> Messages { get; set; }

        public ICollection<User> Participants { get; set; }

        /// <summary>
        /// Uses the first message's body as display text and falls back to the type name when there
        /// are no messages. Messages must be loaded, because a null collection throws here.
        /// </summary>
        public override string ToString()
        {
            return Messages.Count > 0 ? Messages.First().Body : base.ToString();
        }
    }
}
