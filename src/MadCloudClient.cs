/*
 * Wraps a cloud REST API behind one shared HttpClient whose base URL string is ApiPath, and keeps
 * sign-in sessions in a CloudTokenHandler keyed by the client's authority. Sign-in can use a
 * password grant posted to the token endpoint, or a login dialog that returns a session and API
 * URL; both store the session and then reload the current user and license into the shared
 * MadCloudModel. Most public endpoint methods first check that a session exists, then append a
 * fixed base path to ApiPath and call a Get, Post, Put or Delete helper. Each helper funnels into
 * InvokeAsync, which on a 401 refreshes the token once and repeats the request. Initialize or a
 * login must set ApiPath and the client before any endpoint call, because Authority comes from
 * that client and picks which stored session is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.AppKit.WebBrowser;
using TELTATRO.CloudApiKit;
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Domain.Builds;
using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.Build;
using TELTATRO.CloudKit.Models.Common;
using TELTATRO.CloudApiKit.Models.Identity;
using TELTATRO.CloudKit.Models.License;
using TELTATRO.CloudKit.Models.Permissions;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudApiKit.Models.Review;
using TELTATRO.CloudApiKit.Models.SourceControl;
using TELTATRO.CloudKit.Models;
using TELTATRO.CloudKit.Models.Build;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CloudKit.Models.SourceControl;
using TELTATRO.CoreKit;
using Newtonsoft.Json;
using PermissionCategoryModel = TELTATRO.CloudKit.Domain.Permissions.PermissionCategory;
using SshKeyModel = TELTATRO.CloudKit.Domain.SourceControl.SshKey;

namespace TELTATRO.CloudKit
{
    public class MadCloudClient : IMadCloudClient, IDisposable
    {
        #region Private Members

        /// <summary>
        /// Sent as client_id in the password grant, the refresh-token grant and the license login
        /// body built below.
        /// </summary>
        private const string ClientId = "353240c1-42d3-4f3e-952f-2b2225642bba";

        /// <summary>
        /// Each base path is appended to ApiPath by GetApiPath with no separator added, so
        /// GetProject(5) requests ApiPath + "/api/projects/5".
        /// </summary>
        private const string ProjectApiBase = "/api/projects";
        private const string LicenseApiBase = "/api/licenses";
        private const string UserApiBase = "/api/users";
        /// <summary>
        /// The two build bases differ only in the trailing "s": single-build get, update, assets,
        /// publish and delete use BuildApiBase, while target starts, SAS tokens, progress and
        /// upload completion use BuildsApiBase.
        /// </summary>
        private const string BuildApiBase = "/api/Build";
        private const string BuildsApiBase = "/api/Builds";
        /// <summary>
        /// Both LoginAsync and RefreshTokenAsync post form-style bodies to ApiPath + this path.
        /// </summary>
        private const string TokenApiBase = "/token";
        private const string GitApiBase = "/api/git";

        private const string PermissionsApiBase = "/api/permissions";
        private const string PermissionsCategoriesApiBase = "/api/permissioncategories";

        private const string ReviewsApiBase = "/api/Reviews";

        private const string ReviewPackagesApiBase = "/api/ReviewPackage";
        private const string CollabApiBase = "/api/Collab";
        private const string AnalyticsApiBase = "/api/OutputAnalytics";

        private const string ContentMediaType = "application/json";

        /// <summary>
        /// Receives User on every RefreshUserAsync and License on every successful GetCurrentUser;
        /// its selected server subdomain supplies the starting ApiPath in Initialize.
        /// </summary>
        private readonly MadCloudModel _madCloudModel;
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IDialogService _dialogService;
        /// <summary>
        /// Holds sessions keyed by an authority string and hands out a per-authority lock that the
        /// sign-in, refresh and logout code takes before writing or clearing a session.
        /// </summary>
        private readonly CloudTokenHandler _tokenHandler;
        /// <summary>
        /// Used here only to delete cookies; stays null when no browser provider is registered, and
        /// DeleteAllCookiesAsync then does nothing.
        /// </summary>
        private readonly IWebBrowser _webBrowser;

        /// <summary>
        /// Base URL string that every request path is built from; set by Initialize and by a dialog
        /// login through InitializeHttpClientAsync.
        /// </summary>
        private string _apiPath;
        /// <summary>
        /// The main client used by the endpoint methods; login replaces it, and its BaseAddress
        /// authority is the key for every session lookup.
        /// </summary>
        private HttpClient _httpClient;

        #endregion


        #region Public Methods

        /// <summary>
        /// Builds the token store folder before anything else because Initialize, called last,
        /// reads sessions through the handler.
        /// </summary>
        public MadCloudClient(MadCloudModel madCloudModel, IHttpClientFactory httpClientFactory, IDialogService dialogService)
        {
            _madCloudModel = madCloudModel;
            _httpClientFactory = httpClientFactory;
            _dialogService = dialogService;
            var rootKey = Registry.Shared?.RootKey?.ToString();
            // Without a registry root key the middle folder name falls back to "MadCloudClient";
            // otherwise it is the Name of that key parsed as a Url.
            var name = rootKey == null ? "MadCloudClient" : new Url(rootKey).Name;
            // The store path has the form company\name\MadCloud.Store, with a fixed company name
            // used when Application.Shared is null.
            var folder = $@"{(Application.Shared != null ? Application.Shared.Company : "TorbeTra Software")}\{name}\MadCloud.Store";
            _tokenHandler = new CloudTokenHandler(folder);

            // The browser is created in memory, so the cookies it deletes are only those it holds
            // itself.
            _webBrowser = WebBrowserProvider.Shared?.CreateWebBrowser(BrowserType.InMemory);

            Initialize();
        }

        /// <summary>
        /// Host plus any non-default port of the client's base address; null when there is no
        /// client or no base address, and every session lookup in this class uses this value as its
        /// key.
        /// </summary>
        public string Authority => _httpClient?.BaseAddress?.Authority;

        /// <summary>
        /// Returns the text before the first dot of Authority, so an authority "a.b.c" gives "a";
        /// an authority with no dot, an empty one or a null one gives null.
        /// </summary>
        public string Subdomain
        {
            get
            {
                if (!string.IsNullOrEmpty(Authority))
                {
                    var beginIndex = Authority.IndexOf('.');
                    if (beginIndex > -1)
                    {
                        return Authority.Substring(0, beginIndex);
                    }
                }

                return null;
            }
        }
        
        public string ApiPath => _apiPath;

        /// <summary>
        /// Plain substring checks, so an ApiPath containing either word anywhere in it counts as
        /// local.
        /// </summary>
        public bool IsApiRunningLocally => ApiPath.Contains("localhost") || ApiPath.Contains("localtest.me");

        /// <summary>
        /// Only when a token is given does it point ApiPath at the URL, create a new client for it
        /// and set the bearer header; a null token clears the client, which also makes Authority
        /// null, while ApiPath is left as it was.
        /// </summary>
        private async Task InitializeHttpClientAsync(string url, string token)
        {
            if (token != null)
            {
                _apiPath = url;
                _httpClient = _httpClientFactory.CreateClient(url);
                await SetAuthorizationHeaderToBearerToken(token);
            }
            else
            {
                _httpClient = null;
            }
        }

        public async Task<bool> CanCheckSessionTokenAsync()
        {
            var session = await _tokenHandler.GetSessionAsync(Authority);
            // The expiry is compared by calendar date only, so a session expiring late on day D
            // reads as valid through day D-1 and as expired at any time on day D.
            return !string.IsNullOrEmpty(session?.AccessToken) && DateTime.Now.Date < session.Expires.Date;
        }

        /// <summary>
        /// Uses the same date rule but requires the stored user name to match case-insensitively
        /// instead of a non-empty access token; LoginAsync uses it to decide whether the password
        /// grant can be skipped.
        /// </summary>
        public async Task<bool> CanCheckSessionTokenAsync(string username)
        {
            var session = await _tokenHandler.GetSessionAsync(Authority);
            return session?.UserName != null && session.UserName.Equals(username, StringComparison.OrdinalIgnoreCase) && DateTime.Now.Date < session.Expires.Date;
        }

        /// <summary>
        /// A null session clears the stored entry; either way the write happens under the
        /// authority's lock.
        /// </summary>
        private async Task SetSessionAuthAsync(string authority, CloudAuthSession authSession)
        {
            using (await _tokenHandler.AcquireSessionLockAsync(authority))
            {
                if (authSession != null)
                {
                    await _tokenHandler.SetSessionAsync(authority, authSession);
                }
                else
                {
                    await _tokenHandler.ClearSessionAsync(authority);
                }
            }
        }

        /// <summary>
        /// First tries to reuse a stored session for this user: if the refresh succeeds, the client
        /// is rebuilt from the new token and (true, null) is returned without reloading the user.
        /// Otherwise it falls through to a password grant.
        /// </summary>
        public async Task<Tuple<bool, string>> LoginAsync(string username, string password)
        {
            if (await CanCheckSessionTokenAsync(username))
            {
                if (await AuthorizeAsync())
                {
                    _httpClient = await CreateClientAsync();
                    return new Tuple<bool, string>(true, null);
                }
            }

            // The lock covers the token post and the session write together, so a refresh for the
            // same authority cannot run between them.
            using (await _tokenHandler.AcquireSessionLockAsync(Authority))
            {
                // Both user name and password are URL-escaped; the body is sent as raw bytes
                // through ByteArrayContent, which sets no Content-Type header here.
                var content = $"grant_type=password&username={Uri.EscapeDataString(username)}&password={Uri.EscapeDataString(password)}&client_id={ClientId}";
                var byteArray = Encoding.UTF8.GetBytes(content);

                MadCloudResult<CloudAuthSession> result;
                using (var httpContent = new ByteArrayContent(byteArray))
                using (var client = await CreateClientAsync(false))
                {
                    // canRefreshToken is false so a 401 here cannot lead into RefreshTokenAsync,
                    // which would take the same authority lock again.
                    result = await PostMadCloudResultAsync<CloudAuthSession>(client, ApiPath + TokenApiBase, httpContent, false);
                }

                // A failed or missing result clears any stored session and returns the first error
                // text; ParseMadCloudResultAsync fills the errors with the raw response body on a
                // non-success status, and the error is null when there are no errors.
                if (result == null || !result.Succeeded)
                {
                    await _tokenHandler.ClearSessionAsync(Authority);
                    string error = null;
                    if (result?.Errors != null)
                    {
                        error = result.Errors.FirstOrDefault();
                    }

                    return new Tuple<bool, string>(false, error);
                }

                var session = result.Result;
                // The session must be stored before CreateClientAsync, because that method reads
                // the stored session to set the Authorization header; in the other order the new
                // client would carry the old token or none.
                await _tokenHandler.SetSessionAsync(Authority, session);
                _httpClient = await CreateClientAsync();
                await RefreshUserAsync();
                // Success is reported only when the server actually returned a non-empty access
                // token.
                return new Tuple<bool, string>(!string.IsNullOrEmpty(session.AccessToken), null);
            }
        }

        /// <summary>
        /// Returns true when a refresh token existed and the refresh succeeded; the new token is
        /// written into the current main client's header.
        /// </summary>
        public async Task<bool> AuthorizeAsync()
        {
            return await RefreshTokenAsync(_httpClient) != null;
        }

        /// <summary>
        /// Returns null without a request when no refresh token is stored. Otherwise it posts a
        /// refresh grant, stores the new session and copies its token into the given client. On
        /// failure the stored session is cleared, so later session checks fail and endpoint methods
        /// return their empty values.
        /// </summary>
        private async Task<CloudAuthSession> RefreshTokenAsync(HttpClient client)
        {
            if (!await IsRefreshTokenAvailableAsync())
            {
                return null;
            }

            using (await _tokenHandler.AcquireSessionLockAsync(Authority))
            {
                // The session is read again inside the lock, after the availability check done
                // outside it.
                var session = await _tokenHandler.GetSessionAsync(Authority);
                var content = $"grant_type=refresh_token&client_id={ClientId}&refresh_token={Uri.EscapeDataString(session.RefreshToken)}";
                var buffer = Encoding.UTF8.GetBytes(content);

                MadCloudResult<CloudAuthSession> result = null;
                // Built without authorization and posted with canRefreshToken false, so a 401 from
                // the token endpoint ends here as a failure.
                using (var refreshClient = await CreateClientAsync(false))
                using (var httpContent = new ByteArrayContent(buffer))
                {
                    result = await PostMadCloudResultAsync<CloudAuthSession>(refreshClient, ApiPath + TokenApiBase, httpContent, false);
                }

                if (result != null && result.Succeeded)
                {
                    var newSession = result.Result;
                    await _tokenHandler.SetSessionAsync(Authority, newSession);
                    // Writing the header into the caller's client lets InvokeAsync repeat its
                    // request on that same client with the new token.
                    await SetClientAuthorizationAsync(client, _tokenHandler);
                    return newSession;
                }
                else
                {
                    await _tokenHandler.ClearSessionAsync(Authority);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns true at once when a stored session has an access token and an unexpired date;
        /// otherwise clears the in-memory browser's cookies and shows the login dialog.
        /// </summary>
        public async Task<bool> LoginAsync()
        {
            if (await CanCheckSessionTokenAsync())
            {
                return true;
            }

            await DeleteAllCookiesAsync();
            return await ShowLoginDialogAsync();
        }

        /// <summary>
        /// The dialog's Value carries the new session and API URL; when present the client is
        /// repointed and the session stored before the user reload. The returned flag comes only
        /// from the dialog's Success, whether or not Value was null.
        /// </summary>
        public async Task<bool> ShowLoginDialogAsync()
        {
            var result = _dialogService.ShowLoginDialog();
            var loginResult = result?.Value;
            if (loginResult != null)
            {
                await UpdateAuthSessionAsync(loginResult);
                await RefreshUserAsync();
            }

            return result?.Success ?? false;
        }

        /// <summary>
        /// Blocking counterpart of LoginAsync that runs the async steps on the thread pool and
        /// waits; any exception surfaces as an AggregateException from Result or Wait.
        /// </summary>
        public bool Login()
        {
            if (Task.Run(async () => await CanCheckSessionTokenAsync()).Result)
            {
                return true;
            }

            Task.Run(async () => await DeleteAllCookiesAsync()).Wait();
            return ShowLoginDialog();
        }

        /// <summary>
        /// Blocking counterpart of ShowLoginDialogAsync: the dialog runs on the calling thread,
        /// then the session update and user reload run on the thread pool while this thread waits.
        /// </summary>
        public bool ShowLoginDialog()
        {
            var result = _dialogService.ShowLoginDialog();
            var loginResult = result?.Value;
            Task.Run(async () =>
            {
                if (loginResult != null)
                {
                    await UpdateAuthSessionAsync(loginResult);
                    await RefreshUserAsync();
                }
            }).Wait();

            return result?.Success ?? false;
        }

        /// <summary>
        /// The session is stored under authSession.Host, while later lookups use Authority from the
        /// client just created for ApiUrl; the two values must match for the stored session to be
        /// found afterwards.
        /// </summary>
        private async Task UpdateAuthSessionAsync(CloudLoginResult loginResult)
        {
            var authSession = loginResult.AuthSession;
            await InitializeHttpClientAsync(loginResult.ApiUrl, authSession.AccessToken);
            await SetSessionAuthAsync(authSession.Host, authSession);
        }

        /// <summary>
        /// The server logout runs only when a client exists and its response is not checked. Then
        /// cookies and the stored session are cleared, and RefreshUserAsync finds no session, so
        /// the model's User becomes null.
        /// </summary>
        public async Task LogoutAsync()
        {
            if (_httpClient != null)
            {
                var logoutPath = GetApiPath(UserApiBase) + "/logout";
                await _httpClient.PostAsync(logoutPath, null);
            }

            await DeleteAllCookiesAsync();
            // The clear runs under the same per-authority lock used by sign-in and refresh.
            using (await _tokenHandler.AcquireSessionLockAsync(Authority))
            {
                await _tokenHandler.ClearSessionAsync(Authority);
            }

            await RefreshUserAsync();
        }

        public async Task DeleteAllCookiesAsync()
        {
            if (_webBrowser != null)
            {
                await _webBrowser.DeleteAllCookiesAsync();
            }
        }

        public async Task<UserTokenModel> GetUserToken()
        {
            // Like every endpoint method that opens with this check, it returns an empty value
            // without any request when no session is stored; a null result can also come from a
            // non-success status, because ParseJsonAsync returns default there.
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // Passed without ApiPath, so this relative path resolves against the client's
            // BaseAddress instead.
            return await GetAsync<UserTokenModel>(_httpClient, "/api/git/token");
        }

        public async Task<UserModel> GetUser(string userId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(UserApiBase) + "/" + userId;
            return await GetAsync<UserModel>(_httpClient, path);
        }

        public async Task<ProjectModel> GetProject(int id)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + "/" + id;
            return await GetAsync<ProjectModel>(_httpClient, path);
        }

        public async Task<List<ProjectUserModel>> GetProjectUsers(int id)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/{id}/User";
            return await GetAsync<List<ProjectUserModel>>(_httpClient, path);
        }

        public async Task<CloudList<ProjectSimplifiedWithTeamAndUserModel>> GetProjectByUser(string userId, int licenseId, string nextPageToken = null)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/License/{licenseId}/user/{userId}/getUserProjects";
            return await GetAsync<CloudList<ProjectSimplifiedWithTeamAndUserModel>>(_httpClient, path);
        }

        public async Task<ProjectSimplifiedModel> GetProjectByRemoteUrlAsync(string remoteUrl)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // The remote URL is escaped because its own slashes, colons and query characters would
            // otherwise break this query string.
            var path = GetApiPath(ProjectApiBase) + $"/getByRemoteUrl?remoteUrl={Uri.EscapeDataString(remoteUrl)}";
            return await GetAsync<ProjectSimplifiedModel>(_httpClient, path);
        }

        public async Task<List<ProjectSimplifiedModel>> GetProjectsSimplified(int licenseId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/License/{licenseId}/getMyProjectsByLicenseLite";
            return await GetAsync<List<ProjectSimplifiedModel>>(_httpClient, path);
        }

        public async Task<List<ProjectTreeModel>> GetProjectTree(int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // The tree is always requested for the master branch.
            var path = GetApiPath(GitApiBase) + $"/projects/{projectId}/Tree?branchName=master";
            return await GetAsync<List<ProjectTreeModel>>(_httpClient, path);
        }

        public async Task<BranchModel> UnprotectBranch(int projectId, string branch = "master")
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // Sent as a GET; the branch name is escaped so names containing slashes stay in one
            // path segment.
            var path = GetApiPath(GitApiBase) + $"/projects/{projectId}/branches/{Uri.EscapeDataString(branch)}/unprotect";
            return await GetAsync<BranchModel>(_httpClient, path);
        }
        
        /// <summary>
        /// Posts a small request body naming the file and the master branch, then turns the
        /// returned JSON string literal back into plain text in a new MemoryStream. It returns null
        /// on a non-success status, a missing body or an empty body.
        /// </summary>
        public async Task<Stream> GetProjectPathContent(int projectId, string projectPath)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/{projectId}/File/Content";
            using (Stream stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            {
                // GetProject Request Format
                // 
                //    "{
                //        Path:"{proj_path}",
                //        Branch:"{branch}" '[Optional]
                //     }";
                writer.Write("{0}\n\tPath:\"{2}\",\n\tBranch:\"{3}\"\n{1}", '{', '}', projectPath, "master");
                // Flushing and rewinding are both needed: without them StreamContent would start
                // at the end of the buffer and send an empty body.
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);

                var httpContent = new StreamContent(stream)
                {
                    Headers = { ContentType = new MediaTypeHeaderValue(ContentMediaType) }
                };

                using (var response = await PostAsync(_httpClient, path, httpContent))
                {
                    if (!response.IsSuccessStatusCode || response.Content == null)
                    {
                        return null;
                    }

                    var result = await response.Content.ReadAsStringAsync();
                    if (string.IsNullOrEmpty(result))
                    {
                        return null;
                    }

                    // Strips the outer quotes, then unescapes quotes, drops \r and turns \n into
                    // real newlines; a body "a\r\nb" in quotes becomes a, a newline, then b. The
                    // result is copied into a new stream, so it stays readable after the request
                    // stream and response are disposed.
                    var modifiedResult = result
                        .Substring(1, result.Length - 2)
                        .Replace(@"\""", "\"")
                        .Replace(@"\r", string.Empty)
                        .Replace(@"\n", Environment.NewLine);
                    return new MemoryStream(Encoding.UTF8.GetBytes(modifiedResult));
                }
            }
        }

        public async Task<CloudList<ListProjectModel>> GetProjectsForUserByLicense(int licenseId, string nextPageToken = null)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/License/{licenseId}/getMyProjectsByLicense";
            return await GetAsync<CloudList<ListProjectModel>>(_httpClient, path);
        }

        public async Task<ProjectModel> CreateProject(string name, string description, int licenseId, string avatarUrl = null, int? sourceControlProjectId = null)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase);
            // Encoding.Unicode makes the body UTF-16, and StringContent adds a utf-16 charset to
            // the content type; the other JSON bodies in this class are built the same way.
            var httpContent = new StringContent(JsonConvert.SerializeObject(new ProjectModel
            {
                Name = name,
                Description = description,
                AvatarUrl = avatarUrl,
                LicenseId = licenseId,
                SourceControlProjectId = sourceControlProjectId
            }), Encoding.Unicode, ContentMediaType);

            return await PostAsync<ProjectModel>(_httpClient, path, httpContent);
        }

        public async Task<bool> DeleteProject(int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            var path = GetApiPath(ProjectApiBase) + $"/{projectId}";
            // DeleteSuccessAsync reports only whether the status was a success code; no body is
            // read.
            return await DeleteSuccessAsync(_httpClient, path);
        }

        public async Task<bool> ProjectGitCommited(int projectId, bool isNewProject = false, string branchName = "master")
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            // Booleans format as "True" or "False" in the path segment; the branch name is
            // escaped.
            var path = GetApiPath(ProjectApiBase) + $"/gitCommited/{projectId}/{isNewProject}/{Uri.EscapeDataString(branchName)}";
            return await PostSuccessAsync(_httpClient, path, null);
        }

        public async Task<ProjectDashboardModel> GetProjectDashboard(long projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(ProjectApiBase) + $"/{projectId}/dashboardProject";
            return await GetAsync<ProjectDashboardModel>(_httpClient, path);
        }

        /// <summary>
        /// With no session this returns a failed result carrying a message rather than null; after
        /// a non-success status GetAsync still yields null.
        /// </summary>
        public async Task<MadCloudResult> GetAssureProjectsSameLicense(int projectId1, int projectId2)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return new MadCloudResult("session not available");
            }

            var path = $"{GetApiPath(ProjectApiBase)}/{projectId1}/projectLicenseMatch/{projectId2}";
            return await GetAsync<MadCloudResult>(_httpClient, path);
        }

        public async Task<ProjectInfoCollectionModel> GetProjectInfoCollection(int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(ProjectApiBase)}/{projectId}/propertiesCollection";
            // The server wraps the collection in a MadCloudResult; only the inner Result is
            // returned, so a failed request and an empty result both give null.
            var result = await GetAsync<MadCloudResult<ProjectInfoCollectionModel>>(_httpClient, path);
            return result?.Result;
        }

        public async Task<BuildModel> GetBuild(int buildId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(BuildApiBase) + "/" + buildId;
            return await GetAsync<BuildModel>(_httpClient, path);
        }

        public async Task<CloudList<BuildModel>> GetBuilds(string nextPageToken = null)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(BuildApiBase);
            return await GetAsync<CloudList<BuildModel>>(_httpClient, path);
        }

        public async Task<CloudList<BuildModel>> GetBuildsByProject(int projectId, string nextPageToken = null)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(BuildsApiBase) + "/Project/" + projectId;
            return await GetAsync<CloudList<BuildModel>>(_httpClient, path);
        }

        public async Task<bool> StartBuild(int outputTargetId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            var path = GetApiPath(BuildsApiBase) + "/Target/" + outputTargetId;
            // False when the response was not a success (parsed as null) or when the parsed
            // PostResponse reports failure.
            var result = await PostAsync<PostResponse>(_httpClient, path, null);
            return result != null && result.Succeeded;
        }

        public async Task<bool> StartBatchBuild(int targetGroupId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            var path = GetApiPath(BuildsApiBase) + $"/TargetGroup/{targetGroupId}";
            var result = await PostAsync<PostResponse>(_httpClient, path, null);
            return result != null && result.Succeeded;
        }

        public async Task<BuildModel> UpdateBuild(int id, BuildModel model)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(BuildApiBase) + "/" + id;
            var httpContent = new StringContent(JsonConvert.SerializeObject(model), Encoding.Unicode, ContentMediaType);
            return await PutAsync<BuildModel>(_httpClient, path, httpContent);
        }

        public async Task<BuildModel> AddBuildAssets(int id, List<BuildAsset> assets)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(BuildApiBase) + $"/{id}/Assets";
            var httpContent = new StringContent(JsonConvert.SerializeObject(assets), Encoding.Unicode, ContentMediaType);
            return await PutAsync<BuildModel>(_httpClient, path, httpContent);
        }

        public async Task<BuildModel> PublishBuild(int id, int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // A PUT with no body; the project id travels in the query string.
            var path = GetApiPath(BuildApiBase) + $"/{id}/Publish?projectId={projectId}";
            return await PutAsync<BuildModel>(_httpClient, path, null);
        }

        public async Task<bool> DeleteBuild(int id)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            var path = GetApiPath(BuildApiBase) + $"/{id}";
            return await DeleteSuccessAsync(_httpClient, path);
        }

        /// <summary>
        /// Builds the query from required target path and size, then appends each optional part
        /// only when it is set; for example startup "index.html" and buildId 7 add
        /// "&amp;startup=index.html&amp;buildId=7" after "&amp;bytes=N". Values are appended as
        /// given.
        /// </summary>
        public async Task<MadCloudResult<SasAuthTokenModel>> RequestSasAuthTokenAsync(int projectId, string targetPath, long bytes, string startupFileName, string branchName = null, string commitId = null, int? buildId = null,
            bool supportsDesktopProgress = false)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(BuildsApiBase)}/SasToken/{projectId}/?targetPath={targetPath}&bytes={bytes}";
            if (!string.IsNullOrEmpty(startupFileName))
            {
                path += "&startup=" + startupFileName;
            }
            if (!string.IsNullOrEmpty(branchName))
            {
                path += "&branchName=" + branchName;
            }
            if (!string.IsNullOrEmpty(commitId))
            {
                path += "&commitId=" + commitId;
            }
            if (buildId.HasValue)
            {
                path += $"&buildId={buildId.Value}";
            }

            // This flag is appended only when true and otherwise left out of the query entirely.
            if (supportsDesktopProgress)
            {
                path += "&supportsDesktopProgress=true";
            }

            return await PostAsync<MadCloudResult<SasAuthTokenModel>>(_httpClient, path, null);
        }

        public async Task<BuildProgressResponseModel> SendUploadProgressAsync(int buildId, double progress)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // At most four decimals with a dot separator whatever the current culture: 0.123456
            // becomes "0.1235" and 1.0 becomes "1".
            var progressStr = progress.ToString("0.####", System.Globalization.CultureInfo.InvariantCulture);
            var path = $"{GetApiPath(BuildsApiBase)}/{buildId}/progress?progress={progressStr}";
            return await PostAsync<BuildProgressResponseModel>(_httpClient, path, null);
        }

        public async Task<MadCloudResult> PublishUploadCompleteAsync(int projectId, int buildId, PublishResult result)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return new MadCloudResult("session not available");
            }

            // The result value is placed in the query as its ToString text.
            var path = $"{GetApiPath(BuildsApiBase)}/SasUploadComplete/{projectId}/?buildId={buildId}&result={result}";
            return await PostAsync<MadCloudResult>(_httpClient, path, null);
        }

        /// <summary>
        /// Runs without a session check and on the current main client with whatever Authorization
        /// header it already holds. It posts the client id as JSON to the license login endpoint
        /// and parses the reply as a session; a non-success status or a parse failure gives null,
        /// the latter also traced.
        /// </summary>
        public async Task<CloudAuthSession> GetAuthModelAsync()
        {
            var path = GetApiPath(LicenseApiBase) + "/login";

            var login = new BearerTokenModel()
            {
                ClientId = ClientId
            };

            using (Stream stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(JsonConvert.SerializeObject(login));
                writer.Flush();
                // Rewound so StreamContent sends the serialized JSON from its start.
                stream.Position = 0;

                var httpContent = new StreamContent(stream);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue(ContentMediaType);

                using (var response = await PostAsync(_httpClient, path, httpContent))
                {
                    if (response.Content == null || !response.IsSuccessStatusCode)
                    {
                        return null;
                    }

                    var result = await response.Content.ReadAsStringAsync();
                    try
                    {
                        return JsonConvert.DeserializeObject<CloudAuthSession>(result);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.ToString());
                        return null;
                    }
                }
            }
        }

        public async Task<List<LicenseModel>> GetLicensesCurrentUser()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(LicenseApiBase) + "/my";
            return await GetAsync<List<LicenseModel>>(_httpClient, path);
        }

        public async Task<List<LicenseSimpleModel>> GetLicensesCurrentUserSimple()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(LicenseApiBase) + "/my/simplifiedmodel";
            return await GetAsync<List<LicenseSimpleModel>>(_httpClient, path);
        }

        public async Task RefreshUserAsync()
        {
            // The result is assigned even when null, so a failed lookup clears the model's user.
            _madCloudModel.User = await GetCurrentUser();
        }

        /// <summary>
        /// Besides building the user, this refreshes the model's License. Missing user data or a
        /// disabled license logs out completely and returns null, so a caller reloading the user
        /// can end up with the session cleared.
        /// </summary>
        public async Task<UserModel> GetCurrentUser()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var data = await GetUserData();
            if (data == null)
            {
                await LogoutAsync();
                return null;
            }

            if (_madCloudModel != null)
            {
                // The license is replaced on every reload, and an activation status of Disabled
                // ends the session through LogoutAsync.
                _madCloudModel.License = data.License.ToLicenseSimpleModel();
                if (_madCloudModel.License.LicenseActivationStatus == LicenseActivationType.Disabled)
                {
                    await LogoutAsync();
                    return null;
                }
            }

            CentralUser user = data.LicenseUser.User;
            // With no avatar URL, ApiPath is written back into the avatar as its base. The image
            // URL is base + "/asset/" + StorageId + Extension, so StorageId "ab12" with Extension
            // ".png" gives base + "/asset/ab12.png"; the bytes are null when the download fails.
            if (user.Avatar != null)
            {
                if (user.Avatar.Url == null)
                {
                    user.Avatar.Url = ApiPath;
                }

                var imageUrl = user.Avatar.Url + @"/asset/" + user.Avatar.StorageId + user.Avatar.Extension;
                user.AvatarImage = await GetBytesAsync(_httpClient, imageUrl);
            }

            // Copies the fields one to one into a new UserModel; the avatar is converted, and
            // AvatarImage carries the bytes just downloaded.
            return new UserModel
            {
                Id = user.Id,
                UserName = user.UserName,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                Avatar = user.Avatar?.ToAvatarModel(),
                AvatarImage = user.AvatarImage,
                Biography = user.Biography,
                Location = user.Location,
                Title = user.Title,
                Department = user.Department,
                SeconderyEmail = user.SecondaryEmail,
                OnlineStatus = user.OnlineStatus,
                Roles = user.Roles,
                PhoneNumbers = user.PhoneNumbers,
                CentralRoles = user.CentralRoles,
                Initials = user.Initials
            };
        }

        public async Task<CentralDataModel> GetUserData()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(UserApiBase) + "/MyLicenseData";
            return await GetAsync<CentralDataModel>(_httpClient, path);
        }

        public async Task<List<LicenseUserModel>> GetLicenseUsers(int licenseId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(LicenseApiBase)}/{licenseId}/users";
            return await GetAsync<List<LicenseUserModel>>(_httpClient, path);
        }

        public async Task<LicenseSimpleModel> GetLicenseById(int licenseId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(LicenseApiBase)}/{licenseId}";
            return await GetAsync<LicenseSimpleModel>(_httpClient, path);
        }

        /// <summary>
        /// Updates only the activation status of the cached license; when the lookup returns null
        /// the license is marked Disabled, so a failed request counts the same as a disabled
        /// license.
        /// </summary>
        public async Task RefreshLicenseStatus()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return;
            }

            if (_madCloudModel.License != null)
            {
                var license = await GetLicenseById(_madCloudModel.License.Id);
                _madCloudModel.License.LicenseActivationStatus = license?.LicenseActivationStatus ?? LicenseActivationType.Disabled;
            }
        }

        public async Task<StorageInfoModel> GetStorageInfoForLicense(int licenseId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(LicenseApiBase)}/{licenseId}/StorageInfo";
            return await GetAsync<StorageInfoModel>(_httpClient, path);
        }

        public async Task<StorageInfoItemModel> GetStorageInfoForProject(int licenseId, int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(LicenseApiBase)}/{licenseId}/StorageInfo/Project/{projectId}";
            return await GetAsync<StorageInfoItemModel>(_httpClient, path);
        }

        public async Task<bool> SaveSshKey(string userId, string title, string key)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            // The key and its title are sent as a JSON body; the result reflects only the response
            // status.
            var httpContent = new StringContent(JsonConvert.SerializeObject(new SshKeyModel
            {
                Title = title,
                Key = key
            }), Encoding.Unicode, ContentMediaType);

            var path = GetApiPath(GitApiBase) + "/saveSshKey/" + userId;
            return await PostSuccessAsync(_httpClient, path, httpContent);
        }

        public async Task<GitLabProjectModel> GetGitProject(int gitProjectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(GitApiBase) + "/Projects/gitinfo/" + gitProjectId;
            var webResult = await GetAsync<MadCloudWebResult<GitLabProjectModel>>(_httpClient, path);
            // The server wraps the project in a web result; null is returned when the response is
            // missing or reports failure.
            if (webResult == null || !webResult.Succeeded)
            {
                return null;
            }

            return webResult.Result;
        }

        public async Task<CommitModel> GetLastCommit(int projectId, string branchName = "master")
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // Asks for one commit on page 0 across all users, then returns the first element, or
            // null when the array is null or empty.
            var path = $"{GetApiPath(GitApiBase)}/projects/{projectId}/commits?branchName={branchName}&allUsers=true&perPage=1&page=0";
            var details = await GetAsync<CommitModel[]>(_httpClient, path);
            return details == null || details.Length == 0 ? null : details[0];
        }

        public async Task<CommitDetailsModel> GetCommitAsync(int projectId, string commitId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(GitApiBase)}/projects/{projectId}/commit/{commitId}";
            return await GetAsync<CommitDetailsModel>(_httpClient, path);
        }

        public async Task<List<PermissionModel>> GetUserPermissionsForProject(string userId, int projectId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(PermissionsApiBase)}/{userId}/{projectId}/OnProjectLevel";
            return await GetAsync<List<PermissionModel>>(_httpClient, path);
        }

        public async Task<List<PermissionModel>> GetUserPermissionsForLicense(string userId, int licenseId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(PermissionsApiBase)}/{userId}/{licenseId}/OnLicenseLevel";
            return await GetAsync<List<PermissionModel>>(_httpClient, path);
        }

        public async Task<List<PermissionCategoryModel>> GetUserPermissionCategories()
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(PermissionsCategoriesApiBase) ?? "";
            var result = await GetAsync<PageResult<PermissionCategoryModel>>(_httpClient, path);
            // Only the items of the page are returned, as a list; a failed request gives null.
            return result?.Items?.ToList();
        }

        public async Task<MadCloudResult<List<ReviewFileModel>>> CreateReviewPackageByLicense(int licenseId, int projectId, List<string> paths, List<string> reviewers, string branchName, string name, string description, string tocPath)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // License and project ids form the path, and the remaining arguments go into the JSON
            // body.
            var path = $"{GetApiPath(ReviewPackagesApiBase)}/{licenseId}/{projectId}";
            var httpContent = new StringContent(JsonConvert.SerializeObject(new CreateReviewPackageModel
            {
                Paths = paths,
                Reviewers = reviewers,
                Name = name,
                Description = description,
                BranchName = branchName,
                FeatureSetVersion = 2,
                TocPath = tocPath
            }), Encoding.Unicode, ContentMediaType);

            return await PostAsync<MadCloudResult<List<ReviewFileModel>>>(_httpClient, path, httpContent);
        }

        /// <summary>
        /// Returns the raw response undisposed, so the caller has to check its status and dispose
        /// it.
        /// </summary>
        public async Task<HttpResponseMessage> UpdateReviewStatus(int reviewId, ReviewFileStatuses status)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(ReviewsApiBase)}/{reviewId}/Status/{status}";
            return await PutAsync(_httpClient, path, null);
        }

        public async Task<ReviewsPageModel> GetReviews(int licenseId, CloudReviewAuthor authorType, List<ReviewFileStatuses> status = null, ReviewFileReviewerStatuses? reviewerStatus = null, int? projectId = null, string path = null, int page = 0, int perPage = 20,
            bool isReviewer = true, bool getDirty = false)
        {
            // Paging is always in the base URL, and the filters follow as extra query arguments.
            var url = $"{GetApiPath(ReviewsApiBase)}/AllForReviewer/{licenseId}?page={page}&perPage={perPage}";

            var args = new List<string>();
            if (status != null)
            {
                // Statuses are sent as indexed array arguments using the enum's integer values;
                // two statuses with values 1 and 3 add "&statuses[0]=1&statuses[1]=3".
                for (var index = 0; index < status.Count; index++)
                {
                    args.Add($"statuses[{index}]={(int)status[index]}");
                }
            }

            if (reviewerStatus != null)
            {
                args.Add($"reviewerStatus={(int)reviewerStatus.Value}");
            }

            if (projectId.HasValue)
            {
                args.Add($"projectId={projectId}");
            }

            if (path != null)
            {
                args.Add("path=" + path);
            }

            // isAuthor is true only for CloudReviewAuthor.CurrentUser; all three booleans render
            // as "True" or "False".
            args.Add($"isAuthor={authorType == CloudReviewAuthor.CurrentUser}");
            args.Add($"isReviewer={isReviewer}");
            args.Add($"getDirty={getDirty}");

            var finalUrl = new StringBuilder();
            finalUrl.Append(url);
            if (args.Count > 0)
            {
                foreach (var arg in args)
                {
                    finalUrl.Append("&");
                    finalUrl.Append(arg);
                }
            }

            return await GetAsync<ReviewsPageModel>(_httpClient, finalUrl.ToString());
        }

        public async Task<MadCloudResult<string>> CloseReview(int reviewId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(ReviewsApiBase)}/{reviewId}/Close";
            // On a non-success status the returned result carries the raw response body as its
            // error instead of null.
            return await PostMadCloudResultAsync<string>(_httpClient, path, null);
        }

        public async Task<MadCloudResult<string>> DownloadReview(int reviewId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(ReviewsApiBase)}/download/{reviewId}";
            return await GetMadCloudResultAsync<string>(_httpClient, path);
        }

        public async Task<MadCloudResult<GitLabRepositoryFileModel>> GetCollabFile(int reviewId)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            // The file type is sent as the enum's integer value.
            var path = $"{GetApiPath(CollabApiBase)}/GetFile?id={reviewId}&type={(int) GitLabRepositoryFileType.File}";
            return await GetAsync<MadCloudResult<GitLabRepositoryFileModel>>(_httpClient, path);
        }

        public async Task<AnalyticsKeyBaseModel> CreateAnalyticsKeyAsync(int licenseId, string name, string description)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(AnalyticsApiBase) + $"/Key/create";
            var httpContent = new StringContent(JsonConvert.SerializeObject(new CreateAnalyticsKeyModel
            {
                LicenseId = licenseId,
                Name = name,
                Description = description
            }), Encoding.Unicode, ContentMediaType);
            return await PostAsync<AnalyticsKeyBaseModel>(_httpClient, path, httpContent);
        }

        public async Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int id, string newName, string description)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = GetApiPath(AnalyticsApiBase) + $"/Key/update";
            var httpContent = new StringContent(JsonConvert.SerializeObject(new UpdateAnalyticsKeyModel
            {
                Id = id,
                Name = newName,
                Description = description
            }), Encoding.Unicode, ContentMediaType);
            return await PutAsync<AnalyticsKeyBaseModel>(_httpClient, path, httpContent);
        }

        public async Task<MadCloudResult<PageResult<AnalyticsKeyBaseModel>>> GetAnalyticsKeysAsync(int licenseId, int page = 0, int perPage = 20)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(AnalyticsApiBase)}/Key/allBylicense/{licenseId}?page={page}&perPage={perPage}";
            return await GetAsync<MadCloudResult<PageResult<AnalyticsKeyBaseModel>>>(_httpClient, path);
        }

        public async Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByIdAsync(int id)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(AnalyticsApiBase)}/Key/getById/{id}";
            return await GetAsync<AnalyticsKeyBaseModel>(_httpClient, path);
        }

        public async Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByOutputKeyAsync(Guid outputKey)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return null;
            }

            var path = $"{GetApiPath(AnalyticsApiBase)}/Key/getByOutputKey/{outputKey}";
            return await GetAsync<AnalyticsKeyBaseModel>(_httpClient, path);
        }

        public async Task<bool> DeleteAnalyticsKeyAsync(int id)
        {
            if (!await IsSessionTokenAvailableAsync())
            {
                return false;
            }

            var path = $"{GetApiPath(AnalyticsApiBase)}/Key/delete/{id}";
            return await DeleteSuccessAsync(_httpClient, path);
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Sends the request once. On a 401 with refresh allowed, a failed refresh returns the
        /// original 401 response; a successful one disposes that response and sends the request
        /// exactly once more on the same client, whose header RefreshTokenAsync has just updated. A
        /// second 401 is returned as it is.
        /// </summary>
        private async Task<HttpResponseMessage> InvokeAsync(HttpClient client, Func<HttpClient, Task<HttpResponseMessage>> makeRequestAsync, bool canRefreshToken = true)
        {
            var response = await makeRequestAsync(client);
            if (response.StatusCode == HttpStatusCode.Unauthorized && canRefreshToken)
            {
                var session = await RefreshTokenAsync(client);
                if (session == null)
                {
                    return response;
                }

                response.Dispose();
                response = await makeRequestAsync(client);
            }

            return response;
        }

        /// <summary>
        /// The response is disposed right after parsing, so every parser must copy out all it needs
        /// before returning.
        /// </summary>
        private async Task<T> InvokeAsync<T>(HttpClient client, Func<HttpClient, Task<HttpResponseMessage>> makeRequestAsync, Func<HttpResponseMessage, Task<T>> parseResponseAsync, bool canRefreshToken = true)
        {
            using (var response = await InvokeAsync(client, makeRequestAsync, canRefreshToken))
            {
                return await parseResponseAsync(response);
            }
        }

        /// <summary>
        /// A non-success status gives default(T), which is null for reference types and zero or
        /// false for value types; malformed JSON makes DeserializeObject throw and the exception
        /// reaches the caller.
        /// </summary>
        private async Task<T> ParseJsonAsync<T>(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return default(T);
            }

            var result = await response.Content.ReadAsStringAsync();
            return JsonConvert.DeserializeObject<T>(result);
        }

        /// <summary>
        /// The body is read before the status check so that a failure result carries the server's
        /// raw text as its error.
        /// </summary>
        private async Task<MadCloudResult<T>> ParseMadCloudResultAsync<T>(HttpResponseMessage response) where T : class
        {
            var content = await response.Content.ReadAsStringAsync();
            if (!response.IsSuccessStatusCode)
            {
                return new MadCloudResult<T>(content);
            }

            var result = JsonConvert.DeserializeObject<T>(content);
            return new MadCloudResult<T>(result);
        }

        private async Task<Stream> ParseStreamAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            // Copied, so the stream stays readable after the response is disposed.
            return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
        }

        /// <summary>
        /// Null on a non-success status; otherwise the whole body as bytes.
        /// </summary>
        private async Task<byte[]> ParseByteArrayAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            return await response.Content.ReadAsByteArrayAsync();
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// These public helpers pair an HTTP verb with a parser and all route through InvokeAsync,
        /// so each gets one refresh-and-retry on a 401 unless canRefreshToken is false. The
        /// variants returning HttpResponseMessage leave disposal to the caller.
        /// </summary>
        public async Task<HttpResponseMessage> DeleteAsync(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.DeleteAsync(requestPath), canRefreshToken);
        }

        public async Task<bool> DeleteSuccessAsync(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            // Only the status is used; the response is disposed by the generic InvokeAsync.
            return await InvokeAsync(client, async c => await c.DeleteAsync(requestPath), r => Task.FromResult(r.IsSuccessStatusCode), canRefreshToken);
        }

        public async Task<HttpResponseMessage> GetAsync(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.GetAsync(requestPath), canRefreshToken);
        }

        /// <summary>
        /// The generic variants return default(T) on a non-success status and the deserialized body
        /// otherwise.
        /// </summary>
        public async Task<T> GetAsync<T>(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.GetAsync(requestPath), async r => await ParseJsonAsync<T>(r), canRefreshToken);
        }

        /// <summary>
        /// Unlike GetAsync&lt;T&gt;, a failure here yields a result that carries the error body
        /// rather than null.
        /// </summary>
        public async Task<MadCloudResult<T>> GetMadCloudResultAsync<T>(HttpClient client, string requestPath, bool canRefreshToken = true) where T : class
        {
            return await InvokeAsync(client, async c => await c.GetAsync(requestPath), async r => await ParseMadCloudResultAsync<T>(r), canRefreshToken);
        }

        public async Task<Stream> GetStreamAsync(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.GetAsync(requestPath), async r => await ParseStreamAsync(r), canRefreshToken);
        }

        /// <summary>
        /// Convenience overload bound to the main client, with refresh always allowed.
        /// </summary>
        public async Task<Stream> GetStreamAsync(string requestPath)
        {
            return await InvokeAsync(_httpClient, async c => await c.GetAsync(requestPath), async r => await ParseStreamAsync(r), true);
        }

        public async Task<byte[]> GetBytesAsync(HttpClient client, string requestPath, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.GetAsync(requestPath), async r => await ParseByteArrayAsync(r), canRefreshToken);
        }

        /// <summary>
        /// Used by the endpoints that read the body themselves, such as the file content and
        /// license login calls.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PostAsync(requestPath, content), canRefreshToken);
        }

        public async Task<T> PostAsync<T>(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PostAsync(requestPath, content), async r => await ParseJsonAsync<T>(r), canRefreshToken);
        }

        public async Task<MadCloudResult<T>> PostMadCloudResultAsync<T>(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true) where T : class
        {
            return await InvokeAsync(client, async c => await c.PostAsync(requestPath, content), async r => await ParseMadCloudResultAsync<T>(r), canRefreshToken);
        }

        /// <summary>
        /// Reports only whether the final status, after any retry, was a success code.
        /// </summary>
        public async Task<bool> PostSuccessAsync(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PostAsync(requestPath, content), async r => await Task.FromResult(r.IsSuccessStatusCode), canRefreshToken);
        }

        public async Task<HttpResponseMessage> PutAsync(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PutAsync(requestPath, content), canRefreshToken);
        }

        public async Task<T> PutAsync<T>(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PutAsync(requestPath, content), async r => await ParseJsonAsync<T>(r), canRefreshToken);
        }

        public async Task<MadCloudResult<T>> PutMadCloudResultAsync<T>(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true) where T : class
        {
            return await InvokeAsync(client, async c => await c.PutAsync(requestPath, content), async r => await ParseMadCloudResultAsync<T>(r), canRefreshToken);
        }

        public async Task<bool> PutSuccessAsync(HttpClient client, string requestPath, HttpContent content, bool canRefreshToken = true)
        {
            return await InvokeAsync(client, async c => await c.PutAsync(requestPath, content), async r => await Task.FromResult(r.IsSuccessStatusCode), canRefreshToken);
        }

        /// <summary>
        /// Creates a fresh client for ApiPath from the factory; the caller owns and disposes it.
        /// The header comes from the session stored under Authority, which is derived from the main
        /// client, not from the client created here.
        /// </summary>
        protected async Task<HttpClient> CreateClientAsync(bool setAuthorization = true)
        {
            var client = _httpClientFactory.CreateClient(ApiPath);
            if (setAuthorization)
            {
                await SetClientAuthorizationAsync(client, _tokenHandler);
            }

            return client;
        }

        /// <summary>
        /// Leaves the header unchanged when there is no handler or no stored session; otherwise the
        /// scheme is whatever TokenType the server returned in the session.
        /// </summary>
        protected async Task SetClientAuthorizationAsync(HttpClient client, CloudTokenHandler handler)
        {
            if (handler == null)
            {
                return;
            }

            var session = await handler.GetSessionAsync(Authority);
            if (session == null)
            {
                return;
            }

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(session.TokenType, session.AccessToken);
        }

        /// <summary>
        /// Acts only on the main client. An explicit token takes precedence over the stored access
        /// token, and when neither exists the Authorization header is removed.
        /// </summary>
        protected async Task SetAuthorizationHeaderToBearerToken(string bearerToken = null)
        {
            if (_httpClient == null)
            {
                return;
            }

            var token = bearerToken ?? await GetBearerTokenAsync();
            var authenticationHeader = token != null ? new AuthenticationHeaderValue("Bearer", token) : null;
            _httpClient.DefaultRequestHeaders.Authorization = authenticationHeader;
        }

        /// <summary>
        /// A refresh is possible only when a session exists and holds a non-empty refresh token.
        /// </summary>
        private async Task<bool> IsRefreshTokenAvailableAsync()
        {
            var session = await _tokenHandler.GetSessionAsync(Authority);
            return session != null && !string.IsNullOrEmpty(session.RefreshToken);
        }

        /// <summary>
        /// Checks only that a session object exists, not its expiry or token; an expired access
        /// token is handled later by the 401 refresh in InvokeAsync.
        /// </summary>
        private async Task<bool> IsSessionTokenAvailableAsync()
        {
            return await _tokenHandler.GetSessionAsync(Authority) != null;
        }

        /// <summary>
        /// Plain concatenation, so request paths must begin with a slash.
        /// </summary>
        private string GetApiPath(string requestPath)
        {
            return ApiPath + requestPath;
        }

        #endregion


        #region IDisposable Implementation

        /// <summary>
        /// Disposes only the current main client; the clients from CreateClientAsync inside login
        /// and refresh are disposed by their using blocks.
        /// </summary>
        public void Dispose()
        {
            _httpClient?.Dispose();
        }

        #endregion

        private void Initialize()
        {
            // Without a selected server subdomain the client stays null until a dialog login sets
            // one.
            var apiPath = _madCloudModel?.SelectedServerSubdomain?.ApiPath;
            if (apiPath != null)
            {
                Initialize(apiPath);
            }
        }

        /// <summary>
        /// Sets ApiPath and takes the main client from the factory's GetClient, then blocks while
        /// the header is set and the user reloaded. Any exception from those steps is caught and
        /// discarded, so the client stays set even if the user reload failed.
        /// </summary>
        public void Initialize(string apiPath, string bearerToken = null)
        {
            _apiPath = apiPath;
            _httpClient = _httpClientFactory.GetClient(ApiPath);
            try
            {
                Task.Run(async () =>
                {
                    await SetAuthorizationHeaderToBearerToken(bearerToken);
                    await RefreshUserAsync();
                }).Wait();
            }
            catch
            {
            }
        }

        public string GetBearerToken()
        {
            // Reads the handler's SessionToken property directly, whereas GetBearerTokenAsync
            // looks the session up by Authority.
            return _tokenHandler?.SessionToken?.AccessToken;
        }

        public async Task<string> GetBearerTokenAsync()
        {
            // Null when no session is stored under the current Authority.
            return (await _tokenHandler.GetSessionAsync(Authority))?.AccessToken;
        }
    }
}
