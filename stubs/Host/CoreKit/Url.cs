// Stand-in for the host editor's TELTATRO.CoreKit library: IUrl and Url over local paths and URLs.
using System;
using System.IO;
using System.Linq;

namespace TELTATRO.CoreKit
{
    public enum UrlParseOptions
    {
        Empty
    }

    public interface IUrl
    {
        string Scheme { get; }
        string NormalizedPlainPath { get; }
        IUrl AddFolder(string name);
        IUrl AddFile(string name);
        IUrl RemoveExtension();
        IUrl ToFolder();
        IUrl ToBaseUrl();
        IUrl ToRelative(IUrl baseUrl);
        IUrl ToNormalizedPlainPath();
        IUrl Clone();
        Url ToUrl();
        string ToFileSystemPath();
        string GetFileName();
        bool DoesFileExist();
        bool DoesDirectoryExist();
        bool HasExtensionIn(string extensions);
    }

    /// <summary>
    /// Text with a scheme (http, https, ssh, file:...) is a URL and kept as given; anything else is
    /// a path, with '\' and '/' turned into the OS separator. A folder ends with a separator.
    /// Two Urls are equal when their text is.
    /// </summary>
    public class Url : IUrl
    {
        private readonly string mText;
        private readonly Uri mUri;

        public Url(string text)
        {
            text = text ?? string.Empty;
            // Mono reads "/tmp/x" as a file URI, so only text written with "file:" counts as one.
            if (Uri.TryCreate(text, UriKind.Absolute, out var uri) && uri.Scheme.Length > 1
                && (!uri.IsFile || text.StartsWith("file:", StringComparison.OrdinalIgnoreCase)))
            {
                mUri = uri;
                mText = text;
            }
            else
            {
                mText = text.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
            }
        }

        public Url(string text, UrlParseOptions options, UriKind kind) : this(text)
        {
        }

        public Url(IUrl url) : this(url?.ToString())
        {
        }

        public static IUrl UserProfilePath => new Url(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile)).AsFolder();

        public string Scheme => mUri?.Scheme ?? "file";

        /// <summary>
        /// The last name in the path, without a trailing separator.
        /// </summary>
        public string Name => Trimmed.Substring(Trimmed.LastIndexOf(Separator) + 1);

        /// <summary>
        /// A full path without a trailing separator, or the URL without a trailing '/'.
        /// </summary>
        public string NormalizedPlainPath => mUri != null ? mText.TrimEnd('/') : mText.Length == 0 ? mText : new Url(Path.GetFullPath(mText)).Trimmed;

        private char Separator => mUri != null ? '/' : Path.DirectorySeparatorChar;

        private bool IsFolder => mText.EndsWith(Separator.ToString());

        private string Trimmed => mText.Length > 1 ? mText.TrimEnd(Separator) : mText;

        private string LocalPath => mUri == null ? mText : mUri.IsFile ? mUri.LocalPath : null;

        public IUrl AddFolder(string name) => new Url(Combine(name)).AsFolder();

        public IUrl AddFile(string name) => new Url(Combine(name));

        public IUrl AddExtension(string extension) => new Url(Trimmed + "." + extension.TrimStart('.'));

        public IUrl RemoveExtension()
        {
            var dot = Trimmed.LastIndexOf('.');
            return dot > Trimmed.LastIndexOf(Separator) + 1 ? new Url(Trimmed.Substring(0, dot)) : Clone();
        }

        /// <summary>
        /// A folder (or a path to an existing directory) gives itself; a file gives its parent
        /// folder.
        /// </summary>
        public IUrl ToFolder()
        {
            if (IsFolder || (mUri == null && Directory.Exists(mText)))
            {
                return AsFolder();
            }

            return new Url(Trimmed.Substring(0, Trimmed.LastIndexOf(Separator) + 1));
        }

        public IUrl ToBaseUrl() => ToFolder();

        /// <summary>
        /// The part of this path under baseUrl's folder; this path itself when it is not under it.
        /// </summary>
        public IUrl ToRelative(IUrl baseUrl)
        {
            var folder = new Url(baseUrl.ToFolder()).AsFolder().mText;
            return mText.StartsWith(folder, StringComparison.Ordinal) ? new Url(mText.Substring(folder.Length)) : Clone();
        }

        public IUrl ToNormalizedPlainPath() => new Url(NormalizedPlainPath);

        public IUrl Clone() => new Url(mText);

        public Url ToUrl() => this;

        public string ToFileSystemPath() => LocalPath ?? mText;

        public string GetFileName() => Name;

        public bool DoesFileExist() => LocalPath != null && File.Exists(LocalPath);

        public bool DoesDirectoryExist() => LocalPath != null && Directory.Exists(LocalPath);

        /// <summary>
        /// True when the extension is one of the ';'-separated extensions (with or without dot).
        /// </summary>
        public bool HasExtensionIn(string extensions)
        {
            var extension = Path.GetExtension(Trimmed).TrimStart('.');
            return extension.Length > 0 && (extensions ?? string.Empty).Split(';')
                .Any(e => string.Equals(e.Trim().TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString() => mText;

        public override bool Equals(object obj) => obj is Url other && other.mText == mText;

        public override int GetHashCode() => mText.GetHashCode();

        private Url AsFolder() => IsFolder ? this : new Url(mText + Separator);

        private string Combine(string name)
        {
            name = new Url(name).mText.Replace('\\', Separator).Trim(Separator);
            return mText.Length == 0 ? name : mText.TrimEnd(Separator) + Separator + name;
        }
    }

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(IUrl url)
        {
            Url = url;
        }

        public IUrl Url { get; }
    }
}
