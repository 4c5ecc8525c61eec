/*
 * Tree entry with a name, type, mode and string id.
 */
using System;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectTreeModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Mode { get; set; }
        public string Id { get; set; }
    }
}
