/*
 * Full conversation with its messages and participants; an optional team id sits alongside the
 * team model.
 */
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Team;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTATRO.CloudKit.Models.Messaging
{
    public class ConversationModel
    {
        public int Id { get; set; }
        public UserSimplifiedModel Owner { get; set; }
        public int LicenseId { get; set; }
        public DateTime LastMessageDate { get; set; }
        public int? TeamId { get; set; }
        public TeamModel Team { get; set; }
        public ICollection<MessageModel> Messages { get; set; }
        public ICollection<UserSimplifiedModel> Participants { get; set; }

        /// <summary>
        /// Returns the body of the first message in the collection's enumeration order; when
        /// Messages is null or empty it falls back to object.ToString, which gives the type's full
        /// name.
        /// </summary>
        public override string ToString()
        {
            if (Messages != null && Messages.Count > 0)
                return Messages.First().Body;

            return base.ToString();
        }
    }
}
