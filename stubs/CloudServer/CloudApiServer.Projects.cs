// A stand-in for the cloud REST API (server), not the real service: licenses, projects, their
// git repositories and permissions.
namespace TELTATRO.CloudServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    public partial class CloudApiServer
    {
        private Reply MyLicenses(Call c) => Json(mLicenses.Values.Where(l => l.Id == c.User.LicenseId).Select(LicenseJson));

        private Reply GetLicense(Call c) => mLicenses.TryGetValue(c.Int("id"), out var l) ? Json(LicenseJson(l)) : NotFound("License");

        private Reply LicenseUsers(Call c)
            => mLicenses.ContainsKey(c.Int("id")) ? Json(mUsers.Where(u => u.LicenseId == c.Int("id")).Select(LicenseUserJson)) : NotFound("License");

        private Reply LicenseStorage(Call c)
        {
            if (!mLicenses.TryGetValue(c.Int("id"), out var l))
            {
                return NotFound("License");
            }

            var items = mProjects.Values.Where(p => p.LicenseId == l.Id).Select(p => new { Title = p.Name, Size = ProjectSize(p) }).ToList();
            return Json(new { MaxStorageSpace = l.MaxStorage, UsedStorageSpace = items.Sum(i => i.Size), StorageInfoItems = items });
        }

        private Reply ProjectStorage(Call c)
            => mProjects.TryGetValue(c.Int("pid"), out var p) && p.LicenseId == c.Int("id")
                ? Json(new { Title = p.Name, Size = ProjectSize(p) })
                : NotFound("Project");

        private static object LicenseJson(License l)
            => new
            {
                l.Id, l.Key, ShortKey = l.Key.Substring(0, 8), KeyLabel = l.Owner.UserName, CompanyName = l.Owner.UserName,
                MaxStorageSize = l.MaxStorage, LicenseActivationStatus = l.Status
            };

        /// <summary>
        /// The repository size on disk plus the bytes uploaded for its builds.
        /// </summary>
        private long ProjectSize(Project p) => Git.Size(p.Repo) + mBuilds.Values.Where(b => b.ProjectId == p.Id).Sum(b => b.Bytes);

        private Reply CreateProject(Call c)
        {
            var sent = c.Sent;
            if (string.IsNullOrWhiteSpace(sent.Name))
            {
                return Error(400, "A project name is required.");
            }

            if (!mLicenses.ContainsKey(sent.LicenseId))
            {
                return NotFound("License");
            }

            var p = new Project { Id = NextId(), ScmId = NextId(), Name = sent.Name, Description = sent.Description, LicenseId = sent.LicenseId };
            p.Repo = Path.Combine(mDataFolder, "repos", p.Id + ".git");
            if (Directory.Exists(p.Repo))
            {
                Directory.Delete(p.Repo, true);
            }

            Git.InitBare(p.Repo);
            p.Users.Add(c.User.Id);
            mProjects[p.Id] = p;
            return Json(ProjectJson(p));
        }

        private Reply GetProject(Call c)
        {
            var p = FindProject(c);
            return p == null ? NotFound("Project") : Json(ProjectJson(p));
        }

        private Reply Dashboard(Call c) => GetProject(c);

        private Reply DeleteProject(Call c)
        {
            var p = FindProject(c);
            if (p == null)
            {
                return NotFound("Project");
            }

            mProjects.Remove(p.Id);
            Directory.Delete(p.Repo, true);
            return Done();
        }

        private Reply ProjectUsers(Call c)
        {
            var p = FindProject(c);
            return p == null ? NotFound("Project") : Json(p.Users.Select(u => new { UserId = u, ProjectId = p.Id }));
        }

        private Reply UserProjects(Call c)
        {
            var items = mProjects.Values.Where(p => p.LicenseId == c.Int("id") && p.Users.Contains(c["user"])).Select(ProjectJson).ToList();
            return Json(new { Items = items, NextPageLink = (string)null, Count = items.Count });
        }

        private Reply MyProjectsLite(Call c)
            => Json(mProjects.Values.Where(p => p.LicenseId == c.Int("id") && p.Users.Contains(c.User.Id)).Select(ProjectJson));

        private Reply MyProjects(Call c)
        {
            var items = mProjects.Values.Where(p => p.LicenseId == c.Int("id") && p.Users.Contains(c.User.Id)).Select(ProjectJson).ToList();
            return Json(new { Items = items, NextPageLink = (string)null, Count = items.Count });
        }

        private Reply ProjectByRemoteUrl(Call c)
        {
            var url = (c.Query["remoteUrl"] ?? "").TrimEnd('/');
            var p = mProjects.Values.FirstOrDefault(x => RepoUrl(x) == url);
            return p == null ? NotFound("Project") : Json(ProjectJson(p));
        }

        private Reply LicenseMatch(Call c)
        {
            if (!mProjects.TryGetValue(c.Int("id"), out var p) || !mProjects.TryGetValue(c.Int("other"), out var other))
            {
                return NotFound("Project");
            }

            return p.LicenseId == other.LicenseId ? Done() : Error(200, "The projects belong to different licenses.");
        }

        private Reply Properties(Call c)
        {
            var p = FindProject(c);
            if (p == null)
            {
                return NotFound("Project");
            }

            var builds = mBuilds.Values.Where(b => b.ProjectId == p.Id).ToList();
            return Wrap(new { ProjectId = p.Id, TotalBuilds = builds.Count, TotalGitFilesSize = Git.Size(p.Repo), TotalBuildsSize = builds.Sum(b => b.Bytes) });
        }

        /// <summary>
        /// Answers a file of the repository as a string literal, escaping only what the client
        /// unescapes (quote, CR, LF). The body is {Path:"…",Branch:"…"} with unquoted keys.
        /// </summary>
        private Reply FileContent(Call c)
        {
            var p = FindProject(c);
            var m = Regex.Match(c.Body, "Path\\s*:\\s*\"(?<p>[^\"]*)\"(.*Branch\\s*:\\s*\"(?<b>[^\"]+)\")?", RegexOptions.Singleline);
            if (p == null)
            {
                return NotFound("Project");
            }

            if (!m.Success)
            {
                return Error(400, "A path is required.");
            }

            var bytes = Git.ReadFile(p.Repo, m.Groups["b"].Success ? m.Groups["b"].Value : "master", m.Groups["p"].Value);
            if (bytes == null)
            {
                return NotFound("File");
            }

            var text = Encoding.UTF8.GetString(bytes).Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n");
            return new Reply { Status = 200, Text = "\"" + text + "\"" };
        }

        private Project FindProject(Call c) => mProjects.TryGetValue(c.Int("id"), out var p) ? p : null;

        private static string RepoUrl(Project p) => new Uri(p.Repo).AbsoluteUri;

        private static object ProjectJson(Project p)
            => new
            {
                p.Id, p.Name, p.Description, AvatarUrl = (string)null, SourceControlProjectId = p.ScmId, p.LicenseId, IsDeleted = false,
                p.Status, ProjectUsers = p.Users.Select(u => new { ProjectId = p.Id, UserId = u }), ProjectTeams = new object[0]
            };

        /// <summary>
        /// The GitLab-style project of a central project: its bare repository's file URL serves
        /// as both clone URLs, and the owner is the calling user.
        /// </summary>
        private Reply GitInfo(Call c)
        {
            var p = FindProject(c);
            if (p == null)
            {
                return Json(new { Result = (object)null, Errors = new[] { "Project not found." }, HttpStatusCode = 404 }, 404);
            }

            var url = RepoUrl(p);
            var result = new
            {
                id = p.ScmId, name = p.Name, path = Path.GetFileNameWithoutExtension(p.Repo), default_branch = "master",
                ssh_url_to_repo = url, http_url_to_repo = url, web_url = url, archived = p.Status == 0,
                owner = new { username = c.User.UserName, name = c.User.UserName, email = c.User.Email }
            };
            return Json(new { Result = result, Errors = new string[0], HttpStatusCode = 200 });
        }

        /// <summary>
        /// Takes the GitLab project id (SourceControlProjectId); nothing is protected here.
        /// </summary>
        private Reply Unprotect(Call c)
            => mProjects.Values.Any(p => p.ScmId == c.Int("id")) ? Json(new { Name = c["branch"], Protected = false }) : NotFound("Project");

        private Reply Tree(Call c)
        {
            var p = FindProject(c);
            return p == null ? NotFound("Project") : Json(Git.Tree(p.Repo, c.Query["branchName"] ?? "master"));
        }

        private Reply Commits(Call c)
        {
            var p = FindProject(c);
            if (p == null)
            {
                return NotFound("Project");
            }

            var perPage = int.Parse(c.Query["perPage"] ?? "20");
            var skip = (long)int.Parse(c.Query["page"] ?? "0") * perPage;
            return Json(Git.Commits(p.Repo, c.Query["branchName"], skip, perPage));
        }

        private Reply Commit(Call c)
        {
            var p = FindProject(c);
            var commit = p == null ? null : Git.Commits(p.Repo, c["sha"], 0, 1, true).FirstOrDefault();
            return commit == null ? NotFound("Commit") : Json(commit);
        }

        private Reply GitCommited(Call c)
        {
            var p = FindProject(c);
            return p == null ? NotFound("Project") : Git.HasBranch(p.Repo, c["branch"]) ? Done() : NotFound("Branch");
        }

        private Reply PermissionCategories(Call c)
            => Json(new { Items = CategoryNames.Select((n, i) => new { Id = i + 1, Name = n }), Count = CategoryNames.Length, NextPageLink = (string)null });

        private Reply LicensePermissions(Call c) => Permissions($"L/{c["user"]}/{c["id"]}");

        private Reply ProjectPermissions(Call c) => Permissions($"P/{c["user"]}/{c["id"]}");

        private Reply Permissions(string key)
        {
            var names = mPermissions.TryGetValue(key, out var granted) ? granted : new string[0];
            return Json(names.Select(n => new { PermissionCategoryId = Array.IndexOf(CategoryNames, n) + 1 }));
        }

        private sealed class Project
        {
            public int Id;
            public int ScmId;
            public string Name;
            public string Description;
            public int LicenseId;
            public int Status = 1;
            public string Repo;
            public List<string> Users = new List<string>();
        }
    }
}
