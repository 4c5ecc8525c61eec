/*
 * Attachment asset tied to one message by id and navigation.
 */
namespace TELTATRO.CloudKit.Domain.Messaging
{
    public class MessageAsset : Asset
    {
        public int MessageId { get; set; }

        public Message Message { get; set; }
    }
}
