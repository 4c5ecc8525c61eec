// Stand-in for the host editor's TELTATRO.PublishingKit library: the publisher's state, the file
// transporter base and the build log.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.CoreKit;

namespace TELTATRO.PublishingKit
{
    public class Publisher
    {
        public object Target { get; set; }

        public string CentralApiUrl { get; set; }

        public string BearerTokenValue { get; set; }

        public string RemoteProcess { get; set; }

        public UrlList Files { get; set; } = new UrlList();

        public ExecContext ExecContext { get; set; } = new ExecContext();
    }

    /// <summary>
    /// Sends a publisher's files: initialize, begin, preprocess, upload each file, close, clean
    /// up. The base steps do nothing.
    /// </summary>
    public abstract class FileTransporter
    {
        public Publisher Publisher { get; set; }

        public IUrl SourceFolder { get; set; }

        public IUrl TargetFolder { get; set; }

        public abstract bool UploadLogOnError { get; }

        public void LogLine(string line) => Console.WriteLine(line);

        public abstract bool Accepts(IUrl file);

        public abstract void InitializeCredentials(string user, string password);

        public virtual Task InitializeAsync(string user, string password) => Task.CompletedTask;

        public virtual Task BeginSendAsync() => Task.CompletedTask;

        public abstract Task OnSendStoppedAsync(Exception exception);

        public virtual void PreprocessFiles(UrlList uploadFiles, UrlList removeFiles)
        {
        }

        /// <summary>
        /// Null on success.
        /// </summary>
        public abstract Task<Exception> UploadFileAsync(IUrl source, IUrl target);

        public virtual Task CloseAsync() => Task.CompletedTask;

        public virtual Task CleanupAsync() => Task.CompletedTask;

        public abstract UrlList CompressFiles(UrlList uploadFiles, bool remove = false);

        public abstract Exception CreateDirectory(IUrl url);

        public abstract Task DownloadLogFileAsync();

        public abstract Task DownloadLogFileAsync(IUrl targetPath);

        public abstract Task UploadLogFileAsync();

        public abstract Task<Exception> RemoveFileAsync(IUrl url);
    }

    /// <summary>
    /// A build log as "key=value" lines; Branch and Commit are read from it.
    /// </summary>
    public class LogFile
    {
        public string Branch { get; private set; }

        public string Commit { get; private set; }

        public void Load(IUrl file)
        {
            var values = File.ReadAllLines(file.ToFileSystemPath()).Select(line => line.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2).ToLookup(pair => pair[0].Trim(), pair => pair[1].Trim());
            Branch = values["Branch"].LastOrDefault();
            Commit = values["Commit"].LastOrDefault();
        }
    }
}
