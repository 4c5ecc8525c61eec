// A stand-in for the cloud REST API (server), not the real service: reads the projects' bare
// repositories with the git command line.
namespace TELTATRO.CloudServer
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The few git commands the stand-in needs, run in a bare repository.
    /// </summary>
    internal static class Git
    {
        /// <summary>
        /// Creates an empty bare repository whose HEAD names master.
        /// </summary>
        public static void InitBare(string repo)
        {
            if (Run(null, "init", "--bare", repo) == null || Run(repo, "symbolic-ref", "HEAD", "refs/heads/master") == null)
            {
                throw new InvalidOperationException("git init failed for " + repo);
            }
        }

        /// <summary>
        /// The bytes of a file on a branch, or null when there is none.
        /// </summary>
        public static byte[] ReadFile(string repo, string branch, string path)
            => RunBytes(repo, "cat-file", "blob", $"refs/heads/{branch}:{path.Replace('\\', '/').TrimStart('/')}");

        /// <summary>
        /// The top-level entries of a branch; empty when the branch does not exist yet.
        /// </summary>
        public static List<object> Tree(string repo, string branch)
        {
            var items = new List<object>();
            foreach (var entry in (Run(repo, "ls-tree", "-z", "refs/heads/" + branch) ?? "").Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // "<mode> <type> <id>\t<name>"
                var tab = entry.IndexOf('\t');
                var parts = entry.Substring(0, tab).Split(' ');
                var name = entry.Substring(tab + 1);
                items.Add(new { Id = parts[2], Name = name, Type = parts[1], Path = name, Mode = parts[0] });
            }

            return items;
        }

        /// <summary>
        /// Commits newest first from a branch (HEAD when empty) or, when exact, from a commit id.
        /// </summary>
        public static List<object> Commits(string repo, string rev, long skip, int count, bool exact = false)
        {
            var items = new List<object>();
            rev = exact ? rev : string.IsNullOrEmpty(rev) ? "HEAD" : "refs/heads/" + rev;
            if (rev.StartsWith("-"))
            {
                return items;
            }

            var text = Run(repo, "log", "--format=%H%x1f%h%x1f%s%x1f%B%x1f%an%x1f%ae%x1f%aI%x1f%P%x1e", "--skip=" + skip, "-n", count.ToString(), rev, "--");
            foreach (var record in (text ?? "").Split(new[] { '\x1e' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim('\n')).Where(r => r.Length > 0))
            {
                var f = record.Split('\x1f');
                items.Add(new
                {
                    Id = f[0], ShortId = f[1], Title = f[2], Message = f[3].TrimEnd('\n'), AuthorName = f[4], AuthorEmail = f[5],
                    CreatedAt = DateTimeOffset.Parse(f[6]), ParentIds = f[7].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                });
            }

            return items;
        }

        public static bool HasBranch(string repo, string branch) => Run(repo, "rev-parse", "--verify", "-q", "refs/heads/" + branch) != null;

        /// <summary>
        /// The size of the repository on disk.
        /// </summary>
        public static long Size(string repo)
            => Directory.Exists(repo) ? Directory.EnumerateFiles(repo, "*", SearchOption.AllDirectories).Sum(f => new FileInfo(f).Length) : 0;

        private static string Run(string repo, params string[] args)
        {
            var bytes = RunBytes(repo, args);
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Runs git (in repo when given) and returns its output, or null when it fails.
        /// </summary>
        private static byte[] RunBytes(string repo, params string[] args)
        {
            var all = repo == null ? args : new[] { "-C", repo }.Concat(args);
            var info = new ProcessStartInfo("git", string.Join(" ", all.Select(Quote)))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (var process = Process.Start(info))
            using (var output = new MemoryStream())
            {
                var errors = process.StandardError.ReadToEndAsync();
                process.StandardOutput.BaseStream.CopyTo(output);
                process.WaitForExit();
                errors.Wait();
                return process.ExitCode == 0 ? output.ToArray() : null;
            }
        }

        private static string Quote(string arg)
            => "\"" + Regex.Replace(arg, @"(\\*)(""|$)", m => m.Groups[1].Value + m.Groups[1].Value + (m.Groups[2].Value == "\"" ? "\\\"" : "")) + "\"";
    }
}
