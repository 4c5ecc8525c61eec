// Stand-in for the host editor's TELTATRO.SourceSafeKit library: a git provider that runs the `git`
// command line.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;

namespace TELTATRO.SourceSafeKit
{
    /// <summary>
    /// Runs one `git` command per member in WorkingFolder, without prompts. Failed and
    /// LastException describe the last command run. A user and password go to http(s) remotes as a
    /// basic authorization header; a key pair goes to ssh through GIT_SSH_COMMAND.
    /// </summary>
    public class GitProvider : ISourceControlProvider, IDistributedProvider, ILoginProvider, ICertificateProvider, IDisposable
    {
        private const string CentralRemoteName = "TorbeTraCentral";

        /// <summary>
        /// The responder is not used: git asks nothing.
        /// </summary>
        public GitProvider(IResponder responder)
        {
        }

        public IUrl WorkingFolder { get; set; }

        public IUrl DatabaseRoot { get; set; }

        public ExecContext ExecContext { get; set; }

        public bool IsGit => true;

        public bool IsEnabled { get; set; }

        public bool Failed { get; private set; }

        public Exception LastException { get; private set; }

        public IUrl LocalCacheFolder { get; set; }

        public StringList ExcludeFolders { get; set; }

        public KeepCheckedOutActionType KeepCheckedOutAction { get; set; }

        /// <summary>
        /// Never raised here.
        /// </summary>
        public event FileSetEventHandler FileSetEvent { add { } remove { } }

        public string User { get; private set; }

        public string Password { get; private set; }

        public IUrl PublicKeyFile { get; private set; }

        public IUrl PrivateKeyFile { get; private set; }

        public bool HasTorbeTraCentralRemote => Remotes.ContainsKey(CentralRemoteName);

        /// <summary>
        /// A fresh map of remote names to fetch URLs; empty without a repository.
        /// </summary>
        public IDictionary<string, IUrl> Remotes => Regex.Matches(WorkingFolder == null ? string.Empty : Git("remote", "-v") ?? string.Empty, @"^(\S+)\t(.+) \(fetch\)\r?$", RegexOptions.Multiline)
            .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => (IUrl)new Url(m.Groups[2].Value));

        public string GlobalName
        {
            get => Git("config", "--global", "user.name")?.Trim();
            set => Git("config", "--global", "user.name", value);
        }

        public string GlobalEmail
        {
            get => Git("config", "--global", "user.email")?.Trim();
            set => Git("config", "--global", "user.email", value);
        }

        public string LocalName
        {
            set => Git("config", "--local", "user.name", value);
        }

        public string LocalEmail
        {
            set => Git("config", "--local", "user.email", value);
        }

        /// <summary>
        /// Checks that WorkingFolder holds a repository.
        /// </summary>
        public void Init() => Git("rev-parse", "--git-dir");

        /// <summary>
        /// Creates a repository on branch master in the folder and works there.
        /// </summary>
        public void InitLocal(IUrl folder)
        {
            WorkingFolder = folder;
            Run(null, null, "init", "--initial-branch=master", folder.ToFileSystemPath());
        }

        /// <summary>
        /// Adds the files and commits them. Nothing new to commit still succeeds when the branch
        /// already has commits, so they can be pushed.
        /// </summary>
        public bool StageFiles(UrlList files, string message)
        {
            Run(WorkingFolder.ToFileSystemPath(), string.Join("\0", files.Select(f => f.ToFileSystemPath())), "add", "--pathspec-from-file=-", "--pathspec-file-nul");
            if (Failed)
            {
                return false;
            }

            Git("commit", "-m", message);
            return !Failed || LastCommitId(null) != null;
        }

        public void AddRemote(string url, string name) => Git("remote", "add", name, url);

        public void RemoveRemote(string name)
        {
            if (Remotes.ContainsKey(name))
            {
                Git("remote", "remove", name);
            }
        }

        public void RenameRemote(string name, string newName) => Git("remote", "rename", name, newName);

        /// <summary>
        /// Pushes the current branch, setting its upstream.
        /// </summary>
        public void Push(string remote) => Git("push", "-u", remote, GetCurrentBranch() ?? "HEAD");

        /// <summary>
        /// The branch HEAD is on, also before the first commit.
        /// </summary>
        public string GetCurrentBranch() => Git("symbolic-ref", "--short", "HEAD")?.Trim();

        /// <summary>
        /// The commit the branch (HEAD when null) points to, or null.
        /// </summary>
        public string LastCommitId(string branch) => Git("rev-parse", "--verify", string.IsNullOrEmpty(branch) ? "HEAD" : branch)?.Trim();

        /// <summary>
        /// The (oldest) root commit of HEAD.
        /// </summary>
        public string GetFirstCommitId() => Git("rev-list", "--max-parents=0", "HEAD")?.Split('\n').Select(l => l.Trim()).LastOrDefault(l => l.Length > 0);

        /// <summary>
        /// Changed and untracked files under the folder, subfolders always included.
        /// </summary>
        public IEnumerable<PendingChange> GetPendingChanges(IUrl folder, bool recursive)
        {
            var changes = new List<PendingChange>();
            var entries = (Git("status", "--porcelain", "-z", "--untracked-files=all", "--", (folder ?? WorkingFolder).ToFileSystemPath()) ?? string.Empty).Split('\0');
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries[i].Length > 3)
                {
                    changes.Add(new PendingChange(WorkingFolder.AddFile(entries[i].Substring(3))));
                    // A rename or copy is followed by its old path.
                    if (entries[i][0] == 'R' || entries[i][0] == 'C')
                    {
                        i++;
                    }
                }
            }

            return changes;
        }

        public bool IsGitSshUrl(IUrl url) => url != null && (url.Scheme == "ssh" || Regex.IsMatch(url.ToString(), @"^[\w.-]+@[\w.-]+:"));

        public void SupplyCredential(IUrl remote, string user, string password)
        {
            User = user;
            Password = password;
        }

        public void SupplyCredential(IUrl remote, IUrl publicKey, IUrl privateKey)
        {
            PublicKeyFile = publicKey;
            PrivateKeyFile = privateKey;
        }

        public bool CloneRepo(IUrl url, IUrl folder) => Clone(folder, "clone", url.ToString(), folder.ToFileSystemPath());

        /// <summary>
        /// Clones the database into folder for the working folder workdir. With bare it is cloned
        /// bare, then given workdir (its parent) as working tree: the files there stay and the
        /// index is HEAD. Otherwise workdir gets a checkout.
        /// </summary>
        public bool CloneRepo(IUrl url, IUrl folder, bool bare, IUrl workdir)
        {
            if (!bare)
            {
                return Clone(workdir, "clone", "--separate-git-dir=" + folder.ToFileSystemPath(), url.ToString(), workdir.ToFileSystemPath());
            }

            if (Clone(workdir, "clone", "--bare", url.ToString(), folder.ToFileSystemPath()))
            {
                Git("config", "--bool", "core.bare", "false");
                Git("reset", "-q");
            }

            return !Failed;
        }

        /// <summary>
        /// Clones with a user and password, checking out the branch given (else the default one).
        /// </summary>
        public bool CloneRepo(IUrl url, IUrl folder, string user, string password, bool checkout, string branchName)
        {
            SupplyCredential(url, user, password);
            var branch = string.IsNullOrEmpty(branchName) ? new string[0] : new[] { "--branch", branchName };
            return Clone(folder, new[] { "clone", checkout ? "--checkout" : "--no-checkout" }.Concat(branch).Concat(new[] { url.ToString(), folder.ToFileSystemPath() }).ToArray());
        }

        public bool CloneRepo(IUrl url, IUrl folder, IUrl privateKey, IUrl publicKey)
        {
            SupplyCredential(url, publicKey, privateKey);
            return CloneRepo(url, folder);
        }

        public void Dispose()
        {
        }

        private bool Clone(IUrl folder, params string[] args)
        {
            Run(null, null, args);
            if (!Failed)
            {
                WorkingFolder = folder;
            }

            return !Failed;
        }

        private string Git(params string[] args) => Run(WorkingFolder?.ToFileSystemPath(), null, args);

        /// <summary>
        /// Runs git in the folder (current one when null), input on stdin; null when it failed.
        /// </summary>
        private string Run(string folder, string input, params string[] args)
        {
            var info = new ProcessStartInfo("git", string.Join(" ", args.Select(Quote)))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = input != null,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8
            };
            info.EnvironmentVariables["GIT_TERMINAL_PROMPT"] = "0";
            if (folder != null)
            {
                info.WorkingDirectory = folder;
                // Stops git from taking a repository in a parent folder for this one.
                info.EnvironmentVariables["GIT_CEILING_DIRECTORIES"] = Path.GetDirectoryName(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar));
            }

            if (PrivateKeyFile != null)
            {
                info.EnvironmentVariables["GIT_SSH_COMMAND"] = $"ssh -i \"{PrivateKeyFile.ToFileSystemPath()}\" -o IdentitiesOnly=yes -o StrictHostKeyChecking=no";
            }

            if (User != null)
            {
                info.EnvironmentVariables["GIT_CONFIG_COUNT"] = "1";
                info.EnvironmentVariables["GIT_CONFIG_KEY_0"] = "http.extraHeader";
                info.EnvironmentVariables["GIT_CONFIG_VALUE_0"] = "Authorization: Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
            }

            try
            {
                using (var process = Process.Start(info))
                {
                    var error = process.StandardError.ReadToEndAsync();
                    if (input != null)
                    {
                        var bytes = Encoding.UTF8.GetBytes(input);
                        process.StandardInput.BaseStream.Write(bytes, 0, bytes.Length);
                        process.StandardInput.Close();
                    }

                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    Failed = process.ExitCode != 0;
                    LastException = Failed ? new Exception($"git {args[0]} failed: {error.Result.Trim()}") : null;
                    return Failed ? null : output;
                }
            }
            catch (Exception e)
            {
                Failed = true;
                LastException = e;
                return null;
            }
        }

        /// <summary>
        /// Quotes an argument for the command line; backslashes double only before a quote.
        /// </summary>
        private static string Quote(string arg)
        {
            return arg.Length > 0 && arg.IndexOfAny(new[] { ' ', '\t', '"', '\'' }) < 0
                ? arg
                : "\"" + Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
        }
    }
}
