// A stand-in for the cloud REST API (server), not the real service: a small in-memory
// replacement that answers the calls the cloud kit makes, for tests and local runs.
namespace TELTATRO.CloudServer
{
    using Microsoft.WindowsAzure.Storage;
    using Microsoft.WindowsAzure.Storage.Blob;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;

    /// <summary>
    /// A user the stand-in was given, with the license made for it.
    /// </summary>
    public class CloudUser
    {
        public string Id { get; internal set; }
        public string UserName { get; internal set; }
        public int LicenseId { get; internal set; }
        internal string Password { get; set; }
        internal int LicenseUserId { get; set; }
        internal string GitToken { get; set; }
        internal int GitTokenId { get; set; }
        internal DateTime CreatedOn { get; set; }
        public Dictionary<string, string> SshKeys { get; } = new Dictionary<string, string>();
        internal string Email => UserName.Contains("@") ? UserName : UserName + "@localhost";
    }

    /// <summary>
    /// The cloud REST API stand-in: HttpListener on 127.0.0.1, state in memory, a bare git
    /// repository per project and a blob container per build in the Azurite emulator.
    /// </summary>
    public partial class CloudApiServer : IDisposable
    {
        private const string DevAccountKey = "Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==";
        private static readonly string[] CategoryNames = { "ProjectPush", "ProjectPull" };

        private readonly object mLock = new object();
        private readonly string mDataFolder;
        private readonly CloudBlobClient mBlobs;
        private readonly List<Route> mRoutes = new List<Route>();
        private readonly List<CloudUser> mUsers = new List<CloudUser>();
        private readonly Dictionary<int, License> mLicenses = new Dictionary<int, License>();
        private readonly Dictionary<int, Project> mProjects = new Dictionary<int, Project>();
        private readonly Dictionary<int, Build> mBuilds = new Dictionary<int, Build>();
        private readonly Dictionary<int, Review> mReviews = new Dictionary<int, Review>();
        private readonly Dictionary<int, AnalyticsKey> mKeys = new Dictionary<int, AnalyticsKey>();
        private readonly Dictionary<int, int> mTargets = new Dictionary<int, int>();
        private readonly Dictionary<int, int[]> mGroups = new Dictionary<int, int[]>();
        private readonly Dictionary<int, int> mGroupProjects = new Dictionary<int, int>();
        private readonly Dictionary<string, string[]> mPermissions = new Dictionary<string, string[]>();
        private readonly Dictionary<string, Session> mSessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, CloudUser> mRefreshTokens = new Dictionary<string, CloudUser>();
        private int mNextId = 100;
        private HttpListener mListener;
        private Thread mThread;

        /// <summary>
        /// Keeps project repositories under dataFolder and build containers at the Azurite blob
        /// endpoint (e.g. http://127.0.0.1:10000/devstoreaccount1).
        /// </summary>
        public CloudApiServer(string dataFolder, string blobEndpoint)
        {
            mDataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(mDataFolder);
            mBlobs = CloudStorageAccount.Parse("DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey="
                + DevAccountKey + ";BlobEndpoint=" + blobEndpoint).CreateCloudBlobClient();

            Add("POST", "/token", Token, true);
            Add("POST", "/api/users/logout", Logout);
            Add("GET", "/api/users/MyLicenseData", MyLicenseData);
            Add("GET", "/api/users/{id}", GetUser);
            Add("GET", "/api/git/token", GitToken);
            Add("POST", "/api/git/saveSshKey/{id}", SaveSshKey);
            Add("GET", "/api/git/Projects/gitinfo/{id:int}", GitInfo);
            Add("GET", "/api/git/projects/{id:int}/Tree", Tree);
            Add("GET", "/api/git/projects/{id:int}/branches/{branch*}/unprotect", Unprotect);
            Add("GET", "/api/git/projects/{id:int}/commits", Commits);
            Add("GET", "/api/git/projects/{id:int}/commit/{sha}", Commit);
            Add("POST", "/api/licenses/login", LicenseLogin);
            Add("GET", "/api/licenses/my", MyLicenses);
            Add("GET", "/api/licenses/my/simplifiedmodel", MyLicenses);
            Add("GET", "/api/licenses/{id:int}", GetLicense);
            Add("GET", "/api/licenses/{id:int}/users", LicenseUsers);
            Add("GET", "/api/licenses/{id:int}/StorageInfo", LicenseStorage);
            Add("GET", "/api/licenses/{id:int}/StorageInfo/Project/{pid:int}", ProjectStorage);
            Add("GET", "/api/projects/getByRemoteUrl", ProjectByRemoteUrl);
            Add("GET", "/api/projects/License/{id:int}/user/{user}/getUserProjects", UserProjects);
            Add("GET", "/api/projects/License/{id:int}/getMyProjectsByLicenseLite", MyProjectsLite);
            Add("GET", "/api/projects/License/{id:int}/getMyProjectsByLicense", MyProjects);
            Add("POST", "/api/projects/gitCommited/{id:int}/{isNew}/{branch*}", GitCommited);
            Add("POST", "/api/projects", CreateProject);
            Add("GET", "/api/projects/{id:int}", GetProject);
            Add("DELETE", "/api/projects/{id:int}", DeleteProject);
            Add("GET", "/api/projects/{id:int}/User", ProjectUsers);
            Add("GET", "/api/projects/{id:int}/dashboardProject", Dashboard);
            Add("GET", "/api/projects/{id:int}/projectLicenseMatch/{other:int}", LicenseMatch);
            Add("GET", "/api/projects/{id:int}/propertiesCollection", Properties);
            Add("POST", "/api/projects/{id:int}/File/Content", FileContent);
            Add("GET", "/api/permissions/{user}/{id:int}/OnProjectLevel", ProjectPermissions);
            Add("GET", "/api/permissions/{user}/{id:int}/OnLicenseLevel", LicensePermissions);
            Add("GET", "/api/permissioncategories", PermissionCategories);
            Add("GET", "/api/Build", Builds);
            Add("GET", "/api/Build/{id:int}", GetBuild);
            Add("PUT", "/api/Build/{id:int}", UpdateBuild);
            Add("DELETE", "/api/Build/{id:int}", DeleteBuild);
            Add("PUT", "/api/Build/{id:int}/Assets", AddBuildAssets);
            Add("PUT", "/api/Build/{id:int}/Publish", PublishBuild);
            Add("GET", "/api/Builds/Project/{id:int}", ProjectBuilds);
            Add("POST", "/api/Builds/Target/{id:int}", StartBuild);
            Add("POST", "/api/Builds/TargetGroup/{id:int}", StartBatchBuild);
            Add("POST", "/api/Builds/SasToken/{id:int}", SasToken);
            Add("POST", "/api/Builds/{id:int}/progress", Progress);
            Add("POST", "/api/Builds/SasUploadComplete/{id:int}", SasUploadComplete);
            Add("POST", "/api/ReviewPackage/{id:int}/{pid:int}", CreateReviewPackage);
            Add("PUT", "/api/Reviews/{id:int}/Status/{status}", UpdateReviewStatus);
            Add("GET", "/api/Reviews/AllForReviewer/{id:int}", GetReviews);
            Add("POST", "/api/Reviews/{id:int}/Close", CloseReview);
            Add("GET", "/api/Reviews/download/{id:int}", DownloadReview);
            Add("GET", "/api/Collab/GetFile", CollabFile);
            Add("POST", "/api/OutputAnalytics/Key/create", CreateKey);
            Add("PUT", "/api/OutputAnalytics/Key/update", UpdateKey);
            Add("GET", "/api/OutputAnalytics/Key/allBylicense/{id:int}", LicenseKeys);
            Add("GET", "/api/OutputAnalytics/Key/getById/{id:int}", KeyById);
            Add("GET", "/api/OutputAnalytics/Key/getByOutputKey/{key}", KeyByOutputKey);
            Add("DELETE", "/api/OutputAnalytics/Key/delete/{id:int}", DeleteKey);
        }

        /// <summary>
        /// Starts answering on http://127.0.0.1:{port}/.
        /// </summary>
        public void Start(int port)
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add($"http://127.0.0.1:{port}/");
            mListener.Start();
            mThread = new Thread(Listen) { IsBackground = true };
            mThread.Start(mListener);
        }

        public void Stop()
        {
            mListener?.Close();
            mThread?.Join();
            mListener = null;
            mThread = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen(object listener)
        {
            try
            {
                while (true)
                {
                    var context = ((HttpListener)listener).GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                // The listener was closed.
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                lock (mLock)
                {
                    reply = Dispatch(context.Request);
                }
            }
            catch (Exception e) when (e is FormatException || e is JsonException || e is OverflowException || e is ArgumentException)
            {
                reply = Error(400, e.Message);
            }
            catch (Exception e)
            {
                reply = Error(500, e.Message);
            }

            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply.Text);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                // The caller went away.
            }
        }

        /// <summary>
        /// Collapses repeated slashes, routes case-insensitively and checks the bearer token.
        /// </summary>
        private Reply Dispatch(HttpListenerRequest request)
        {
            var raw = request.RawUrl;
            var q = raw.IndexOf('?');
            var path = Uri.UnescapeDataString(Regex.Replace(q < 0 ? raw : raw.Substring(0, q), "/+", "/"));
            if (path.Length > 1)
            {
                path = path.TrimEnd('/');
            }

            var call = new Call { Request = request, Query = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1)) };
            // JSON bodies come as UTF-16 (charset=utf-16); the token form comes without a Content-Type.
            var utf16 = (request.ContentType ?? "").IndexOf("utf-16", StringComparison.OrdinalIgnoreCase) >= 0;
            using (var reader = new StreamReader(request.InputStream, utf16 ? Encoding.Unicode : Encoding.UTF8, true))
            {
                call.Body = reader.ReadToEnd();
            }

            foreach (var route in mRoutes)
            {
                if (!route.Verb.Equals(request.HttpMethod, StringComparison.OrdinalIgnoreCase) || !(call.Match = route.Pattern.Match(path)).Success)
                {
                    continue;
                }

                if (!route.Open)
                {
                    var auth = request.Headers["Authorization"] ?? "";
                    call.Token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth.Substring(7).Trim() : "";
                    if (!mSessions.TryGetValue(call.Token, out var session) || session.Expires < DateTime.UtcNow)
                    {
                        return Json(new { Message = "Authorization has been denied for this request." }, 401);
                    }

                    call.User = session.User;
                }

                return route.Handler(call);
            }

            return Error(404, $"No call {request.HttpMethod} {path}.");
        }

        /// <summary>
        /// Adds a route; {name} matches one segment, {name:int} digits, {name*} the rest.
        /// </summary>
        private void Add(string verb, string template, Func<Call, Reply> handler, bool open = false)
        {
            var pattern = Regex.Replace(template, @"\{(\w+)(:int|\*)?\}", m =>
                $"(?<{m.Groups[1].Value}>{(m.Groups[2].Value == ":int" ? @"\d+" : m.Groups[2].Value == "*" ? ".+" : "[^/]+")})");
            mRoutes.Add(new Route { Verb = verb, Pattern = new Regex("^" + pattern + "$", RegexOptions.IgnoreCase), Handler = handler, Open = open });
        }

        /// <summary>
        /// Adds a user with one license of its own (not active), which it owns with both
        /// permission categories.
        /// </summary>
        public CloudUser AddUser(string userName, string password)
        {
            lock (mLock)
            {
                var user = new CloudUser
                {
                    Id = Guid.NewGuid().ToString(), UserName = userName, Password = password, LicenseId = NextId(),
                    LicenseUserId = NextId(), GitToken = NewToken(), GitTokenId = NextId(), CreatedOn = DateTime.UtcNow
                };
                mUsers.Add(user);
                mLicenses[user.LicenseId] = new License { Id = user.LicenseId, Key = Guid.NewGuid().ToString(), Owner = user };
                mPermissions[$"L/{user.Id}/{user.LicenseId}"] = CategoryNames;
                return user;
            }
        }

        /// <summary>
        /// Sets a license's activation status: 0 Pending, 1 Active, 2 Inactive, 3 Disabled.
        /// </summary>
        public void SetLicenseStatus(int licenseId, int status)
        {
            lock (mLock) mLicenses[licenseId].Status = status;
        }

        public void SetMaxStorage(int licenseId, long bytes)
        {
            lock (mLock) mLicenses[licenseId].MaxStorage = bytes;
        }

        public void SetLicensePermissions(string userName, int licenseId, params string[] categoryNames)
        {
            lock (mLock) mPermissions[$"L/{FindUser(userName).Id}/{mLicenses[licenseId].Id}"] = CheckCategories(categoryNames);
        }

        public void SetProjectPermissions(string userName, int projectId, params string[] categoryNames)
        {
            lock (mLock) mPermissions[$"P/{FindUser(userName).Id}/{mProjects[projectId].Id}"] = CheckCategories(categoryNames);
        }

        public void AddProjectUser(int projectId, string userName)
        {
            lock (mLock)
            {
                var users = mProjects[projectId].Users;
                var id = FindUser(userName).Id;
                if (!users.Contains(id))
                {
                    users.Add(id);
                }
            }
        }

        public void RemoveProjectUser(int projectId, string userName)
        {
            lock (mLock) mProjects[projectId].Users.Remove(FindUser(userName).Id);
        }

        /// <summary>
        /// Sets a project's status: 0 Archived, 1 Activated, 2 Locked, 3 Completed.
        /// </summary>
        public void SetProjectStatus(int projectId, int status)
        {
            lock (mLock) mProjects[projectId].Status = status;
        }

        public void AddTarget(int targetId, int projectId)
        {
            lock (mLock) mTargets[targetId] = projectId;
        }

        public void AddTargetGroup(int groupId, int projectId, params int[] targetIds)
        {
            lock (mLock)
            {
                mGroups[groupId] = targetIds;
                mGroupProjects[groupId] = projectId;
            }
        }

        public void CancelBuild(int buildId, string byUserName)
        {
            lock (mLock)
            {
                mBuilds[buildId].IsCanceled = true;
                mBuilds[buildId].CanceledBy = byUserName;
            }
        }

        public void AbortBuild(int buildId)
        {
            lock (mLock) mBuilds[buildId].IsAborted = true;
        }

        /// <summary>
        /// Makes every access token issued so far invalid (refresh tokens stay), so the next
        /// call gets 401.
        /// </summary>
        public void ExpireAccessTokens()
        {
            lock (mLock) mSessions.Clear();
        }

        private CloudUser FindUser(string userName)
            => mUsers.FirstOrDefault(u => u.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase))
                ?? throw new KeyNotFoundException("No user " + userName);

        private static string[] CheckCategories(string[] names)
        {
            var unknown = names.FirstOrDefault(n => !CategoryNames.Contains(n));
            return unknown == null ? names : throw new ArgumentException("No permission category " + unknown);
        }

        /// <summary>
        /// The sign-in stand-in: password and refresh grants, from a url-encoded form.
        /// </summary>
        private Reply Token(Call c)
        {
            var form = HttpUtility.ParseQueryString(c.Body);
            CloudUser user = null;
            switch (form["grant_type"])
            {
                case "password":
                    user = mUsers.FirstOrDefault(u => u.UserName.Equals(form["username"], StringComparison.OrdinalIgnoreCase) && u.Password == form["password"]);
                    break;
                case "refresh_token":
                    var refresh = form["refresh_token"] ?? "";
                    if (mRefreshTokens.TryGetValue(refresh, out user))
                    {
                        mRefreshTokens.Remove(refresh);
                    }

                    break;
                default:
                    return Json(new { error = "unsupported_grant_type" }, 400);
            }

            if (user == null)
            {
                var why = form["grant_type"] == "password" ? "The user name or password is incorrect." : "The refresh token is not valid.";
                return Json(new { error = "invalid_grant", error_description = why }, 400);
            }

            return Json(NewSession(user, c.Request));
        }

        private Dictionary<string, object> NewSession(CloudUser user, HttpListenerRequest request)
        {
            var access = NewToken();
            var refresh = NewToken();
            var issued = DateTime.UtcNow;
            var expires = issued.AddDays(14);
            mSessions[access] = new Session { User = user, Expires = expires };
            mRefreshTokens[refresh] = user;
            return new Dictionary<string, object>
            {
                ["access_token"] = access,
                ["token_type"] = "bearer",
                ["expires_in"] = (long)(expires - issued).TotalSeconds,
                ["refresh_token"] = refresh,
                ["userName"] = user.UserName,
                ["host"] = request.Headers["Host"],
                [".issued"] = issued.ToString("o"),
                [".expires"] = expires.ToString("o")
            };
        }

        private Reply LicenseLogin(Call c) => Json(NewSession(c.User, c.Request));

        private Reply Logout(Call c)
        {
            mSessions.Remove(c.Token);
            return Done();
        }

        private Reply MyLicenseData(Call c)
            => Json(new { License = LicenseJson(mLicenses[c.User.LicenseId]), LicenseUser = LicenseUserJson(c.User) });

        private Reply GetUser(Call c)
        {
            var user = mUsers.FirstOrDefault(u => u.Id == c["id"]);
            return user == null ? NotFound("User") : Json(UserJson(user));
        }

        private Reply GitToken(Call c)
        {
            var u = c.User;
            return Json(new
            {
                id = u.GitTokenId, name = "desktop", token = u.GitToken, active = true, scopes = new[] { "api" },
                impersonation = false, created_at = u.CreatedOn, expires_at = u.CreatedOn.AddYears(1)
            });
        }

        private Reply SaveSshKey(Call c)
        {
            var user = mUsers.FirstOrDefault(u => u.Id == c["id"]);
            var sent = c.Sent;
            if (user == null)
            {
                return NotFound("User");
            }

            if (string.IsNullOrWhiteSpace(sent.Key))
            {
                return Error(400, "A key is required.");
            }

            user.SshKeys[sent.Title ?? ""] = sent.Key;
            return Done();
        }

        private object UserJson(CloudUser u)
        {
            var online = mSessions.Values.Any(s => s.User == u && s.Expires > DateTime.UtcNow);
            return new
            {
                u.Id, u.UserName, FirstName = u.UserName, LastName = (string)null, u.Email, Avatar = (object)null, SecondaryEmail = (string)null,
                OnlineStatus = online ? 1 : 0, Initials = u.UserName.Substring(0, Math.Min(2, u.UserName.Length)).ToUpperInvariant()
            };
        }

        private object LicenseUserJson(CloudUser u)
            => new { Id = u.LicenseUserId, UserId = u.Id, u.LicenseId, Status = 1, IsActive = true, IsDeleted = false, User = UserJson(u) };

        private int NextId() => ++mNextId;

        private static string NewToken()
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Pages items by the page and perPage query (page 0 first); the bool tells the last page.
        /// </summary>
        private static List<T> Page<T>(Call c, IEnumerable<T> items, out bool last)
        {
            var all = items.ToList();
            var page = int.Parse(c.Query["page"] ?? "0");
            var perPage = int.Parse(c.Query["perPage"] ?? "20");
            var skip = (long)page * perPage;
            last = skip + perPage >= all.Count;
            return all.Skip((int)Math.Min(skip, int.MaxValue)).Take(perPage).ToList();
        }

        private static Reply Json(object body, int status = 200) => new Reply { Status = status, Text = JsonConvert.SerializeObject(body) };

        /// <summary>
        /// The result wrapper the client reads for some calls: {"Result":…,"Errors":[]}.
        /// </summary>
        private static Reply Wrap(object result) => Json(new { Result = result, Errors = new string[0] });

        private static Reply Done() => Json(new { Succeeded = true, Errors = new string[0] });

        private static Reply Error(int status, string message) => Json(new { Succeeded = false, Errors = new[] { message } }, status);

        private static Reply NotFound(string what) => Error(404, what + " not found.");

        private sealed class Route
        {
            public string Verb;
            public Regex Pattern;
            public Func<Call, Reply> Handler;
            public bool Open;
        }

        private sealed class Call
        {
            public HttpListenerRequest Request;
            public Match Match;
            public NameValueCollection Query;
            public string Body;
            public string Token;
            public CloudUser User;

            public string this[string name] => Match.Groups[name].Value;

            public int Int(string name) => int.Parse(this[name]);

            /// <summary>The JSON body, read into the fields the calls send.</summary>
            public Sent Sent => JsonConvert.DeserializeObject<Sent>(Body) ?? new Sent();
        }

        private sealed class Sent
        {
            public int Id { get; set; }
            public int LicenseId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Title { get; set; }
            public string Key { get; set; }
            public string BranchName { get; set; }
            public string TocPath { get; set; }
            public List<string> Paths { get; set; }
            public List<string> Reviewers { get; set; }
        }

        private sealed class Reply
        {
            public int Status;
            public string Text;
        }

        private sealed class Session
        {
            public CloudUser User;
            public DateTime Expires;
        }

        private sealed class License
        {
            public int Id;
            public string Key;
            public CloudUser Owner;
            public int Status = 2;
            public long MaxStorage = 1L << 30;
        }
    }
}
