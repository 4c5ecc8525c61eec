/*
 * Describes one file attached to a task: its name, URL, MIME type, byte size, asset type, uploader
 * and creation time.
 */
namespace TELTATRO.CloudKit.Models.Task
{
    using TELTATRO.CloudKit.Domain.Tasks;
    using TELTATRO.CloudKit.Models.Identity;
    using System;

    public class TaskAssetModel
    {
        public int Id { get; set; }

        public string FileName { get; set; }

        public string Url { get; set; }

        public string MimeType { get; set; }

        public long SizeInBytes { get; set; }

        public int TaskId { get; set; }

        /// <summary>
        /// Nullable, so an asset can carry a TaskId without any comment id.
        /// </summary>
        public int? TaskCommentId { get; set; }

        public AssetType Type { get; set; }

        public DateTime CreatedOn { get; set; }

        public string UploadedByUserId { get; set; }

        public UserSimplifiedModel UploadedByUser { get; set; }
    }
}
