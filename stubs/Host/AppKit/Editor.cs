// Stand-in for the host editor's TELTATRO.AppKit library: the editor window and its project. No
// window is drawn.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using TELTATRO.SourceSafeKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// The editor: its current project and source control provider, and its events.
    /// </summary>
    public class Editor : IMadCloudEditor, ISourceControlProjectEditor
    {
        public event EventHandler<UrlEventArgs> FileOpened;

        public event EventHandler<UrlEventArgs> ProjectClosing;

        public int DisableIdleEvents { get; set; }

        public SourceControlProject CurrentProject { get; private set; }

        public ISourceControlProvider SourceControlProvider { get; private set; }

        public ISourceControlProvider CloudProvider => SourceControlProvider;

        public object GetCurrentProject() => CurrentProject;

        /// <summary>
        /// Makes the project file the current project, adds its git provider (if any) and raises
        /// FileOpened.
        /// </summary>
        public SourceControlProject OpenProject(IUrl projectFile)
        {
            CurrentProject = new SourceControlProject(projectFile);
            SourceControlProvider = null;
            AddSourceControlProvider(CurrentProject.SourceControlProvider);
            RaiseFileOpened(projectFile);
            return CurrentProject;
        }

        /// <summary>
        /// Raises ProjectClosing, then drops the current project.
        /// </summary>
        public void CloseProject()
        {
            ProjectClosing?.Invoke(this, new UrlEventArgs(CurrentProject?.SourceUrl));
            CurrentProject = null;
            SourceControlProvider = null;
        }

        public void RaiseFileOpened(IUrl file) => FileOpened?.Invoke(this, new UrlEventArgs(file));

        /// <summary>
        /// Makes the provider the editor's and the current project's; false if it already is.
        /// </summary>
        public bool AddSourceControlProvider(ISourceControlProvider provider)
        {
            if (provider == null || provider == SourceControlProvider)
            {
                return false;
            }

            SourceControlProvider = provider;
            if (CurrentProject != null)
            {
                CurrentProject.SourceControlProvider = provider;
            }

            return true;
        }

        public IWin32Window GetParentWindow(Editor editor) => null;

        public void OnFileSetEvent1(object sender, FileSetEventArgs e)
        {
        }

        public ISourceControlProject TryGetSourceControlProject(Stream stream) => TryRead(stream);

        public bool TryGetIsDualBoundProject(Stream stream) => TryRead(stream)?.DualBound == true;

        public virtual void OnCentralBind()
        {
        }

        private static SourceControlProject TryRead(Stream stream)
        {
            try
            {
                return new SourceControlProject(XDocument.Load(stream));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// A project folder with its .flprj file: XML whose root element has the attributes
    /// ContentCentralId, SourceControlProviderType, SourceControlDatabase(Root) and DualBound, e.g.
    /// &lt;CatapultProject ContentCentralId="12" SourceControlProviderType="Git" DualBound="true" /&gt;.
    /// </summary>
    public class SourceControlProject : ISourceControlProject
    {
        private readonly XDocument mDocument;
        private ISourceControlProvider mProvider;

        public SourceControlProject(IUrl projectFile)
        {
            SourceUrl = projectFile;
            mDocument = XDocument.Load(projectFile.ToFileSystemPath());
        }

        /// <summary>
        /// A project read from file content, with no folder.
        /// </summary>
        public SourceControlProject(XDocument document)
        {
            mDocument = document;
        }

        public IUrl SourceUrl { get; }

        public IUrl BaseUrl => SourceUrl?.ToFolder();

        /// <summary>
        /// Written to the project file when set.
        /// </summary>
        public int? ContentCentralId
        {
            get => int.TryParse(Get("ContentCentralId"), out var id) ? id : null;
            set => Set("ContentCentralId", value?.ToString());
        }

        public string SourceControlProviderType => Get("SourceControlProviderType");

        public string SourceControlDatabase => Get("SourceControlDatabase");

        public string SourceControlDatabaseRoot => Get("SourceControlDatabaseRoot");

        public bool DualBound => Get("DualBound") == "true";

        public IUrl SourceControlLocalCacheFolder { get; set; }

        /// <summary>
        /// Folder names under the project folder kept out of the repository.
        /// </summary>
        public StringList ExcludeList { get; set; } = new StringList();

        /// <summary>
        /// The provider given, else a git provider when the folder holds a repository.
        /// </summary>
        public ISourceControlProvider SourceControlProvider
        {
            get
            {
                if (mProvider == null && BaseUrl != null && BaseUrl.AddFolder(".git").DoesDirectoryExist())
                {
                    mProvider = new GitProvider(null) { WorkingFolder = BaseUrl };
                }

                return mProvider;
            }
            set => mProvider = value;
        }

        public bool HasLocalGitProvider => SourceControlProvider?.IsGit == true;

        public void PrepareForBind()
        {
        }

        public void PostBind()
        {
        }

        /// <summary>
        /// The project folder's files but those of .git and the excluded folders.
        /// </summary>
        public UrlList GetFilesForRepo()
        {
            var files = new UrlList();
            if (BaseUrl == null)
            {
                return files;
            }

            var excluded = ExcludeList.Append(".git").Select(name => BaseUrl.AddFolder(name).ToFileSystemPath()).ToList();
            files.AddRange(Directory.GetFiles(BaseUrl.ToFileSystemPath(), "*", SearchOption.AllDirectories)
                .Where(file => !excluded.Any(folder => file.StartsWith(folder, StringComparison.Ordinal)))
                .Select(file => new Url(file)));
            return files;
        }

        public long GetProjectSize() => GetFilesForRepo().Sum(file => new FileInfo(file.ToFileSystemPath()).Length);

        private string Get(string name) => mDocument.Root?.Attribute(name)?.Value;

        private void Set(string name, string value)
        {
            mDocument.Root.SetAttributeValue(name, value);
            if (SourceUrl != null)
            {
                mDocument.Save(SourceUrl.ToFileSystemPath());
            }
        }
    }
}
