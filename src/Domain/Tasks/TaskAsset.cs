/*
 * File asset attached to a task, with an asset type and the uploading user, both held as virtual
 * members.
 */
using System;

using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Tasks
{
    public class TaskAsset : Asset
    {
        public int TaskId { get; set; }

        public TaskObject Task { get; set; }

        public AssetType Type { get; set; }

        public virtual string UploadedByUserId { get; set; }

        public virtual User UploadedByUser { get; set; }
    }
}
