/*
 * Tree node for output targets: a folder with an optional parent id and navigation, its child
 * folders and the targets it holds. A null parent id means there is no parent folder.
 */
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Build
{
    public class OutputTargetFolderModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int? ParentOutputTargetFolderId { get; set; }

        public OutputTargetFolderModel ParentOutputTargetFolder { get; set; }

        public ICollection<OutputTargetModel> OutputTargets { get; set; }

        public ICollection<OutputTargetFolderModel> OutputTargetFolders { get; set; }
    }
}
