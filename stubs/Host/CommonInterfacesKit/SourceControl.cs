// Stand-in for the host editor's TELTATRO.CommonInterfacesKit.SourceControl library: source control
// providers and projects.
using System;
using System.Collections.Generic;
using System.IO;
using TELTATRO.CoreKit;

namespace TELTATRO.CommonInterfacesKit.SourceControl
{
    public interface ISourceControlProvider
    {
        bool IsGit { get; }

        bool IsEnabled { get; set; }

        /// <summary>
        /// True if the last command failed.
        /// </summary>
        bool Failed { get; }

        bool HasTorbeTraCentralRemote { get; }

        IUrl WorkingFolder { get; }

        IDictionary<string, IUrl> Remotes { get; }

        IUrl LocalCacheFolder { get; set; }

        StringList ExcludeFolders { get; set; }

        KeepCheckedOutActionType KeepCheckedOutAction { get; set; }

        event FileSetEventHandler FileSetEvent;

        string GetCurrentBranch();

        IEnumerable<PendingChange> GetPendingChanges(IUrl folder, bool recursive);
    }

    public interface IDistributedProvider
    {
        IDictionary<string, IUrl> Remotes { get; }

        string GlobalName { get; set; }

        string GlobalEmail { get; set; }

        string LocalName { set; }

        string LocalEmail { set; }

        void InitLocal(IUrl folder);

        bool StageFiles(UrlList files, string message);

        void AddRemote(string url, string name);

        void RemoveRemote(string name);

        void Push(string remote);

        string LastCommitId(string branch);
    }

    public interface ICertificateProvider
    {
        IUrl PublicKeyFile { get; }

        IUrl PrivateKeyFile { get; }

        void SupplyCredential(IUrl remote, IUrl publicKey, IUrl privateKey);
    }

    public interface ISourceControlProject
    {
        int? ContentCentralId { get; set; }

        ISourceControlProvider SourceControlProvider { get; }

        bool HasLocalGitProvider { get; }

        /// <summary>
        /// The project file.
        /// </summary>
        IUrl SourceUrl { get; }

        /// <summary>
        /// The project folder.
        /// </summary>
        IUrl BaseUrl { get; }

        string SourceControlProviderType { get; }

        string SourceControlDatabase { get; }

        string SourceControlDatabaseRoot { get; }

        IUrl SourceControlLocalCacheFolder { get; }

        StringList ExcludeList { get; }

        void PrepareForBind();

        void PostBind();

        UrlList GetFilesForRepo();

        long GetProjectSize();
    }

    public interface ISourceControlProjectEditor
    {
        /// <summary>
        /// Reads a project file; null if it cannot.
        /// </summary>
        ISourceControlProject TryGetSourceControlProject(Stream stream);
    }

    public delegate void FileSetEventHandler(object sender, FileSetEventArgs e);

    public class FileSetEventArgs : EventArgs
    {
    }

    public enum KeepCheckedOutActionType
    {
        Ignore
    }

    /// <summary>
    /// A file with local changes not yet committed.
    /// </summary>
    public class PendingChange
    {
        public PendingChange(IUrl url)
        {
            Url = url;
        }

        public IUrl Url { get; }
    }
}
