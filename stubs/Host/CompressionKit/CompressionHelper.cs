// Stand-in for the host editor's TELTATRO.CompressionKit library: zipping a folder.
using System;
using System.IO;
using System.IO.Compression;
using TELTATRO.CoreKit;

namespace TELTATRO.CompressionKit
{
    public static class CompressionHelper
    {
        /// <summary>
        /// Zips the folder's content into a new file in the temp folder and returns that file.
        /// </summary>
        public static IUrl CompressFolder(IUrl folder)
        {
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            ZipFile.CreateFromDirectory(folder.ToFileSystemPath(), zip);
            return new Url(zip);
        }
    }
}
