/*
 * One message with its sender, body, an optional creation time and per-user read and archive
 * records.
 */
using TELTATRO.CloudKit.Models.Identity;
using System;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Messaging
{
    public class MessageModel
    {
        public int Id { get; set; }
        public UserSimplifiedModel Sender { get; set; }
        public string Body { get; set; }
        public DateTime? CreatedOn { get; set; }
        public ICollection<UserMessageModel> UserMessages { get; set; }
    }
}
