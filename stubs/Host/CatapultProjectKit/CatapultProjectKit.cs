// Stand-in for the host editor's TELTATRO.CatapultProjectKit library: a publish target and its
// project, as plain settable state.
using System;
using System.Collections.Generic;
using TELTATRO.CoreKit;
using TELTATRO.XmlKit;

namespace TELTATRO.CatapultProjectKit
{
    public interface ICatapultTargetFile
    {
    }

    public class CatapultTargetFile : ICatapultTargetFile, IVariableSource
    {
        public CatapultProject Project { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// The output file name; may hold variables such as [%=General.ProductName%].
        /// </summary>
        public string OutputFile { get; set; }

        public string TargetOutputFolder { get; set; }

        public IUrl SourceUrl { get; set; }

        /// <summary>
        /// The project folder.
        /// </summary>
        public IUrl TopFolder { get; set; }

        public bool IsWebHelpBased { get; set; }

        public bool IsHtmlHelp { get; set; }

        public bool IsDotNetHelp { get; set; }

        public bool IsDita { get; set; }

        public bool IsMsWord { get; set; }

        public bool IsPdf { get; set; }

        public bool IsEpub { get; set; }

        /// <summary>
        /// The extension topics get instead of "htm"; none when empty.
        /// </summary>
        public string CustomTopicFileExtension { get; set; }

        /// <summary>
        /// Files to upload with the output: (source, staged copy) pairs.
        /// </summary>
        public List<Tuple<IUrl, IUrl>> PublishMetadataFiles { get; set; } = new List<Tuple<IUrl, IUrl>>();

        /// <summary>
        /// The build log: Name.mclog in the output folder.
        /// </summary>
        public IUrl GetLogFileUrl() => new Url(TargetOutputFolder).AddFile(Name + ".mclog");

        public IEnumerable<Tuple<IUrl, IUrl>> GetPublishMetadataFilesForUpload() => PublishMetadataFiles;

        /// <summary>
        /// Gives an "htm" url the custom topic extension if one is set. The flag is not used here.
        /// </summary>
        public IUrl ToCustomTopicFileExtension(IUrl url, bool flag)
        {
            return string.IsNullOrEmpty(CustomTopicFileExtension) || !url.HasExtensionIn("htm")
                ? url
                : url.RemoveExtension().ToUrl().AddExtension(CustomTopicFileExtension);
        }
    }

    public class CatapultProject
    {
        public int? ContentCentralId { get; set; }

        public IUrl SourceUrl { get; set; }

        /// <summary>
        /// Variable values by long name ("Scope.Name").
        /// </summary>
        public Dictionary<string, string> Variables { get; set; } = new Dictionary<string, string>();

        public VariableDefinition LookupVariable(string longName, IVariableSource source)
        {
            return Variables.TryGetValue(longName, out var value) ? new VariableDefinition(longName, value) : null;
        }
    }
}
