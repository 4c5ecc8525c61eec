// Stand-in for the host editor's TELTATRO.SourceSafeKit library: the password safe and the git
// installation check.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TELTATRO.SourceSafeKit
{
    /// <summary>
    /// Credentials per remote and project, kept as plain tab-separated lines (remote, project,
    /// user, password) in a file named after the safe, under the user's application data folder.
    /// </summary>
    public class PasswordSafe
    {
        private readonly string mFile;
        private readonly List<string[]> mEntries = new List<string[]>();

        public PasswordSafe(string name)
        {
            mFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TorbeTra", "PasswordSafe", name);
        }

        public void Load()
        {
            mEntries.Clear();
            if (File.Exists(mFile))
            {
                mEntries.AddRange(File.ReadAllLines(mFile).Select(line => line.Split('\t')).Where(entry => entry.Length == 4));
            }
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(mFile));
            File.WriteAllLines(mFile, mEntries.Select(entry => string.Join("\t", entry)));
        }

        /// <summary>
        /// Adds the credential, replacing one for the same remote and project.
        /// </summary>
        public void AddCredential(string remote, string project, string user, string password)
        {
            RemoveCredential(remote, project);
            mEntries.Add(new[] { remote, project, user, password });
        }

        public void LookupCredential(string remote, string project, out string user, out string password)
        {
            var entry = mEntries.FirstOrDefault(e => e[0] == remote && e[1] == project);
            user = entry?[2];
            password = entry?[3];
        }

        public void RemoveCredential(string remote, string project) => mEntries.RemoveAll(e => e[0] == remote && e[1] == project);
    }

    public static class GitInstallationHelper
    {
        private static readonly Lazy<bool> smInstalled = new Lazy<bool>(() =>
        {
            try
            {
                var info = new ProcessStartInfo("git", "--version") { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
                using (var process = Process.Start(info))
                {
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        });

        /// <summary>
        /// True when the `git` command runs.
        /// </summary>
        public static bool UseInstalledVersion => smInstalled.Value;
    }
}
