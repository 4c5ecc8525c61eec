// Stand-in for the host editor's TELTATRO.CoreKit library: file system calls on the disk, file name
// cleanup and lock files.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TELTATRO.CoreKit
{
    /// <summary>
    /// File and folder operations on the disk; the Try methods return false (TryReadStringFromDisk null) instead of throwing.
    /// </summary>
    public class FileSystem
    {
        public static FileSystem Shared { get; } = new FileSystem();

        public bool TryDeleteFile(IUrl file) => Try(() => File.Delete(file.ToFileSystemPath()));

        /// <summary>
        /// Deletes the folder with its content, read-only files (git objects) too.
        /// </summary>
        public bool TryDeleteFolder(IUrl folder) => Try(() =>
        {
            var path = folder.ToFileSystemPath();
            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }

                Directory.Delete(path, true);
            }
        });

        public string TryReadStringFromDisk(IUrl file)
        {
            string text = null;
            Try(() => text = File.ReadAllText(file.ToFileSystemPath()));
            return text;
        }

        public bool TryWriteToDisk(string data, IUrl file) => Try(() => File.WriteAllText(file.ToFileSystemPath(), data));

        public bool TryCreateDirectory(IUrl folder) => Try(() => CreateDirectory(folder));

        public void CreateDirectory(IUrl folder) => Directory.CreateDirectory(folder.ToFileSystemPath());

        public void CopyFile(IUrl source, IUrl target) => File.Copy(source.ToFileSystemPath(), target.ToFileSystemPath(), true);

        public bool TryMoveFile(IUrl source, IUrl target) => Try(() =>
        {
            File.Delete(target.ToFileSystemPath());
            File.Move(source.ToFileSystemPath(), target.ToFileSystemPath());
        });

        /// <summary>
        /// The files directly in the folder; none if it does not exist.
        /// </summary>
        public UrlList CollectFiles(IUrl folder) => Collect(folder, Directory.GetFiles, string.Empty);

        /// <summary>
        /// The folders directly in the folder; none if it does not exist.
        /// </summary>
        public UrlList CollectFolders(IUrl folder) => Collect(folder, Directory.GetDirectories, Path.DirectorySeparatorChar.ToString());

        private static UrlList Collect(IUrl folder, Func<string, string[]> list, string suffix)
        {
            var path = folder.ToFileSystemPath();
            return new UrlList(Directory.Exists(path) ? list(path).Select(p => new Url(p + suffix)) : Enumerable.Empty<Url>());
        }

        private static bool Try(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public static class PathHelpers
    {
        /// <summary>
        /// Replaces each character a file name cannot hold on this system.
        /// </summary>
        public static string ReplaceInvalidFileNameChars(string name, string replacement)
        {
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c.ToString(), replacement);
            }

            return name;
        }
    }

    public static class LockFile
    {
        /// <summary>
        /// Opens and locks the file exclusively, trying again for up to timeoutSeconds, then
        /// throws the IOException. Disposing the result releases the lock.
        /// </summary>
        public static async Task<IDisposable> AcquireAsync(string path, int timeoutSeconds)
        {
            var deadline = DateTime.UtcNow.AddSeconds(timeoutSeconds);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));

            while (true)
            {
                FileStream stream = null;
                try
                {
                    stream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    stream.Lock(0, 1);
                    return stream;
                }
                catch (IOException)
                {
                    stream?.Dispose();
                    if (DateTime.UtcNow >= deadline)
                    {
                        throw;
                    }
                }

                await Task.Delay(100);
            }
        }
    }
}
