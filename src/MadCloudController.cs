using TELTATRO.AppKit;
using TELTATRO.CloudApiKit;
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Domain.Projects;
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
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CloudKit.Models.SourceControl;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using TELTATRO.CoreKit.Threading;
using TELTATRO.LicensingKit;
using TELTATRO.SourceSafeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Application = TELTATRO.AppKit.Application;
using Process = System.Diagnostics.Process;
using PermissionCategoryModel = TELTATRO.CloudKit.Domain.Permissions.PermissionCategory;

namespace TELTATRO.CloudKit
{
    public abstract partial class MadCloudController : Controller, IMadCloudProvider, IMadCloudReviewProvider, IMadCloudAnalyticsProvider, IDisposable
    {
        /// <summary>
        /// Gets the current MadCloudModel cached by the MadCloud controller. If no user is set, it returns null. Changing this will change how many classes in this controller function.
        /// </summary>
        public MadCloudModel MadCloudModel => mModel;

        /// <summary>
        /// Gets the cached user substance permissions map.
        /// </summary>
        public ConcurrentDictionary<int, PermissionCategoryModel> PermissionsMap { get; private set; }

        protected IMadCloudClient mClient;
        private readonly IDialogService dialogService;
        protected readonly MadCloudModel mModel;

        // ReSharper disable once InconsistentNaming
        private ConcurrentDictionary<string, List<ReviewFileModel>> mReviewMap = new ConcurrentDictionary<string, List<ReviewFileModel>>();

        /// <summary>
        /// Initializes a mad cloud controller instance with the given model and client.
        /// </summary>
        public MadCloudController(MadCloudModel madCloudModel, IMadCloudClient madCloudClient, IDialogService dialogService)
        {
            mModel = madCloudModel;
            mClient = madCloudClient;
            this.dialogService = dialogService;

            // Subscribing here means every later change of user re-runs the permission load and
            // project refresh through OnUserChanged.
            madCloudModel.UserChanged += OnUserChanged;
            // Starts with an empty permission map rather than null, so lookups before login see no
            // categories instead of failing.
            InitializeCaches();
        }

        /// <summary>Handle the user changed event.</summary>
        private async void OnUserChanged(object sender, EventArgs e)
        {
            // async void is needed to match the event signature; an exception thrown in
            // HandleUserChanged is not observed by the code raising the event.
            await HandleUserChanged();
        }

        private async Task HandleUserChanged()
        {
            // With a user, the permission categories are reloaded from the server; without one,
            // the caches are reset to empty.
            if (mModel?.User != null)
            {
                await InitializeUserPermissionsMap();
            }
            else
            {
                InitializeCaches();
            }

            // Runs in both branches, so the project dashboard is looked up again whenever the user
            // changes.
            await RefreshProjectInfoAsync();
        }

        /// <summary>
        /// Initializes the client with the given api path
        /// </summary>
        /// <param name="apiPath"></param>
        public void Initialize(string apiPath)
        {
            mClient.Initialize(apiPath);
        }

        /// <summary>
        /// Initializes the client with the given api path and logs in the user with the given username and password
        /// </summary>
        /// <param name="apiPath"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public async Task InitializeAsync(string apiPath, string username, string password)
        {
            this.Initialize(apiPath);
            
            // An existing session is kept; the credentials are only used when no user is set and a
            // username was given.
            if (!IsLoggedIn)
            {
                if (username != null)
                {
                    await LoginAsync(username, password);
                }
            }
        }

        /// <summary>
        /// Logs in the current user, returns error message if unsuccessful
        /// </summary>
        public async Task<Tuple<bool, string>> LoginAsync(string username, string password)
        {
            // First try to re-login using the existing session token (valid for 1 month)
            if (await mClient.CanCheckSessionTokenAsync(username))
            {
                // Only used when the client says the stored session token can be checked for this
                // username; if authorization then fails, it falls through to the password login.
                if (await AuthorizeAsync())
                {
                    return new Tuple<bool, string>(true, null);
                }
            }

            // If session is expired or not authorized go ahead and login using password
            // The tuple holds the success flag and, on failure, the error message from the client.
            return await mClient.LoginAsync(username, password);
        }

        /// <summary>
        /// Shows the login dialog for the MadCloud application. Returns false if there's an issue with the login.
        /// </summary>
        public virtual bool Login()
        {
            return mClient.Login();
        }

        /// <summary>
        /// Shows the login dialog in the Flare Cloud application
        /// </summary>
        /// <returns></returns>
        public bool ShowLoginDialog()
        {
            return mClient.ShowLoginDialog();
        }

        /// <summary>
        /// Logs out of MadCloud so another person can log in
        /// </summary>
        public async Task LogoutAsync()
        {
            await this.CleanUpAsync();
        }

        /// <summary>
        /// Gets the full MadCloud host path
        /// </summary>
        public Url HostPath => mClient == null ? null : new Url(mClient.ApiPath, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute);

        /// <summary>
        /// Returns true if a user is logged in, false if not
        /// </summary>
        public bool IsLoggedIn => mModel?.User != null;

        /// <summary>
        /// Returns the current Project Id for the Project Open in Flare
        /// </summary>
        public int? ProjectId => (mModel?.Project as ISourceControlProject)?.ContentCentralId;

        /// <summary>
        /// Authorize user
        /// </summary>
        /// <returns>True if user was successfully authorized, otherwise false</returns>
        public async Task<bool> AuthorizeAsync()
        {
            return await this.mClient.AuthorizeAsync();
        }

        /// <summary>
        /// Authorize user without throwing
        /// </summary>
        /// <returns>True if user was successfully authorized, otherwise false</returns>
        public async Task<bool> TryAuthorizeAsync()
        {
            // Any exception from authorization is swallowed and reported as false, so callers
            // cannot tell a network error from a refused login.
            try
            {
                return await this.AuthorizeAsync();
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Check if URL protocol set to SSH
        /// </summary>
        public bool IsSshUrl => Registry.Shared.GetString("SourceControl/CentralBindOption", "http") == "ssh";

        /// <summary>
        /// Check if Git executable is in use.
        /// </summary>
        public bool IsGitExe => GitInstallationHelper.UseInstalledVersion;

        /// <summary>
        /// Checks to see if the current user can push to the MadCloud when the User is Not Defined. If the current user is not assigned to the project, allow a push.
        /// </summary>
        public CloudPermissionStatus CanPushToRemote(IWin32Window window, int? projectId = null)
        {
            // The storage check runs only when a license is known and shows its own progress
            // dialog, so it comes before the permission check and can refuse the push first.
            if (mModel.License != null && !CentralHasSufficientStorageForPush(mModel.License.Id, projectId))
            {
                return CloudPermissionStatus.InsufficientCentralStorage;
            }

            // Pushing also checks the project status, so completed or archived projects are
            // refused; pulling does not check it.
            return this.CheckPermissions(projectId, ClaimType.ProjectPush.ToString(), true);
        }

        /// <summary>
        /// Checks to see if the current user can pull from the MadCloud
        /// </summary>
        public CloudPermissionStatus CanPullFromRemote(IWin32Window window, int? projectId = null)
        {
            return this.CheckPermissions(projectId, ClaimType.ProjectPull.ToString(), false);
        }

        public void SaveAuthentication(IUrl working)
        {
            // Git progress dialog
            using (var progressDialog = new ThreadProgressDialog())
            {
                progressDialog.Text = S.Get("#MadCloudController_Step_07", "Installing user token...");
                // The background job blocks on .Result for each cloud call, because the progress
                // dialog runs it synchronously on its own thread.
                progressDialog.BackgroundJob += (a, c) =>
                {
                    if (mModel.ProjectDashboard != null)
                    {
                        // Ensure we have the curret user's data...
                        if (mModel.User == null)
                        {
                            // The login may have occurred thru the desktop.
                            this.RefreshUserAsync().Wait();
                        }

                        // gitProject may be null; then the credentials are still supplied to the
                        // repository but nothing is written to the password store.
                        var gitProject = mClient.GetGitProject(mModel.ProjectDashboard.Id).Result;

                        using (var repo = new GitProvider(ExecContext.IConsole as IResponder))
                        {
                            // Provide workin folder to initialize provider
                            repo.WorkingFolder = working;
                            repo.Init();

                            // If we have an SSH URL (which must be only 1 for a project) then write keys.
                            if (repo.Remotes.Where(item => repo.IsGitSshUrl(item.Value)).Count() > 0)
                            {
                                var keyProvider = CreateKeyProvider();
                                // CreateKeyProvider already makes keys when none are on disk; this
                                // generates them again before the public key is uploaded.
                                keyProvider.GenerateKeys();

                                // generate SSH key and upload to cloud
                                this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey).Wait();
                                repo.SupplyCredential(repo.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                                if (gitProject != null)
                                {
                                    SavePassword(working, new Url(gitProject.SshUrlToRepo), keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                                }
                            }
                            else
                            {
                                // Retrive token to use with git, using HTTPS
                                var token = this.mClient.GetUserToken().Result;

                                if (gitProject != null)
                                {
                                    // And set the password manually.
                                    repo.SupplyCredential(repo.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], gitProject.Owner.Username, token.Token);
                                    // Store
                                    SavePassword(working, new Url(gitProject.HttpUrlToRepo), gitProject.Owner.Username, token.Token);
                                }
                            }
                        }
                    }
                };

                progressDialog.Run(ExecContext.Win32RefWindow as IWin32Window);
            }
        }

        /// <summary>
        /// Returns NotLoggedIn only when the login dialog fails; other checks run inside a progress
        /// dialog and write their results to the locals captured below.
        /// </summary>
        private CloudPermissionStatus CheckPermissions(int? projectID, string claimType, bool checkProjectStatus)
        {
            if (!IsLoggedIn)
            {
                if (!Login())
                {
                    return CloudPermissionStatus.NotLoggedIn;
                }
            }

            var licensePermissions = new UserPermissions();
            var projectPermissions = new UserPermissions();

            List<ProjectUserModel> projectUsers = null;
            var expired = false;

            // The async lambda writes expired, projectUsers and both permission sets; the checks
            // after the dialog rely on them having been filled in by then.
            dialogService.ShowProgressDialog(async () =>
            {
                // We're on a blank AutoProject or nolicenses/projects..
                if (mModel.ProjectDashboard == null && !projectID.HasValue)
                {
                    // We must be logged in but have no projects/licenses.
                    this.ClearProject();
                    return;
                }

                var selectedProjectID = -1;
                // A dashboard already loaded takes priority over the projectID argument.
                if (mModel.ProjectDashboard != null)
                {
                    selectedProjectID = mModel.ProjectDashboard.Id;
                }
                else if (projectID.HasValue)
                {
                    selectedProjectID = projectID.Value;
                }

                // Lookup and user-list failures are swallowed so a failed call leaves the fields
                // null and the checks below decide.
                try
                {
                    // lookup the project, load in the variables.
                    await LookupProject(selectedProjectID);
                }
                catch
                {
                }

                try
                {
                    // load the project users
                    projectUsers = await mClient.GetProjectUsers(selectedProjectID);
                }
                catch
                {
                }

                // Without both a dashboard and a license there is nothing to check permissions
                // against, so the permission sets stay empty.
                if (mModel.ProjectDashboard == null || mModel.License == null)
                {
                    return;
                }

                if (await mClient.GetLicensesCurrentUser() != null)
                {
                    // The project counts as expired when its license is not among the user's
                    // active licenses.
                    if ((await this.GetActiveUserLicenses()).Where(license => license.Id == mModel.ProjectDashboard?.LicenseId).Count() == 0)
                    {
                        expired = true;
                    }
                }

                List<PermissionModel> projectPermissionList = null;
                List<PermissionModel> licensePermissionList = null;

                try
                {
                    // based on the project, load in permissions.
                    projectPermissionList = await GetUserPermissionsForProject(mModel.ProjectDashboard.Id);
                    // load license permissions to make sure account is in good standing
                    licensePermissionList = await GetUserPermissionsForLicense(mModel.License.Id);
                }
                catch
                {
                }

                // gets the tiers once
                if (PermissionsMap == null)
                {
                    await InitializeUserPermissionsMap();
                }

                if (projectPermissionList != null)
                {
                    projectPermissions.InitializeSet(projectPermissionList, PermissionsMap);
                }

                if (licensePermissionList != null)
                {
                    licensePermissions.InitializeSet(licensePermissionList, PermissionsMap);
                }
            });

            if (expired)
            {
                return CloudPermissionStatus.Expired;
            }

            // With no dashboard, the user is refused only when the user list was loaded and the
            // user is not in it; otherwise access is allowed.
            if (mModel.ProjectDashboard == null)
            {
                if (projectUsers != null && projectUsers.FirstOrDefault(u => u.UserId == mModel.User.Id) == null)
                {
                    // filter by user...
                    return CloudPermissionStatus.UserNotAssignedToProject;
                }

                return CloudPermissionStatus.Allowed;
            }

            if (checkProjectStatus)
            {
                if (mModel.ProjectDashboard.Status == ProjectStatus.Completed)
                {
                    // Can't push to a completed project..
                    return CloudPermissionStatus.ProjectComplete;
                }

                if (mModel.ProjectDashboard.Status == ProjectStatus.Archived)
                {
                    return CloudPermissionStatus.ProjectArchived;
                }
            }

            if (mModel.User != null)
            {
                ProjectSimplifiedUserModel userModel = mModel.ProjectDashboard?.ProjectUsers?.FirstOrDefault(u => u.UserId == mModel.User.Id);
                if (userModel == null)
                {
                    return CloudPermissionStatus.UserNotAssignedToProject;
                }
            }

            // Either the license-level or the project-level permission is enough to allow the
            // claim.
            var hasLicensePermission = licensePermissions.ContainsPermission(claimType);
            var hasProjectPermission = projectPermissions.ContainsPermission(claimType);

            if (hasLicensePermission || hasProjectPermission)
            {
                return CloudPermissionStatus.Allowed;
            }

            return CloudPermissionStatus.Forbidden;
        }

        /// <summary>
        /// Gets the complete user's model for the currently logged in user, if any.
        /// </summary>
        public UserModel GetCurrentUserModel()
        {
            return mModel?.User;
        }

        /// <summary>
        /// Opens the analytics page
        /// </summary>
        /// <param name="licenseId">Current Project Dashboard Model</param>
        public void OpenAnalyticsPage(int licenseId)
        {
            // Opens the portal page for the license in the default browser, for example the portal
            // address followed by "#/42/analytics" for license 42.
            Process.Start($"{MadCloudModel.SelectedServerSubdomain.PortalPath}#/{licenseId}/analytics");
        }

        /// <summary>
        /// Gets the LicenseId for the currently open project in MadCloud
        /// </summary>
        public int? CurrentProjectLicenseId => mModel?.ProjectDashboard?.LicenseId;

        /// <summary>
        /// Retrieves data from the path specified
        /// </summary>
        /// <param name="path"></param>
        /// <returns>byte[] or null</returns>
        public async Task<byte[]> GetBinaryDataAsync(string path)
        {
            using (var stream = await mClient.GetStreamAsync(path))
            {
                // A stream that is not a MemoryStream gives null instead of bytes.
                return (stream as MemoryStream)?.ToArray(); // We should have a memory stream from the cloud api call.
            }
        }

        public Task<ProjectSimplifiedModel> GetProjectByRemoteUrlAsync(string remoteUrl)
        {
            return mClient.GetProjectByRemoteUrlAsync(remoteUrl);
        }

        public async Task<ProjectSimplifiedModel> GetProjectBySourceControlAsync(ISourceControlProject project)
        {
            // Only the central remote is used for the lookup; a project without it, or a null
            // project, gives null.
            if (project?.SourceControlProvider?.HasTorbeTraCentralRemote == true && project.SourceControlProvider.Remotes.TryGetValue(MadCloudConstants.TorbeTraCentralRemoteName,out var remoteUrl))
            {
                return await GetProjectByRemoteUrlAsync(remoteUrl.ToString());
            }
            return null;
        }

        public IUrl GetTorbeTraCentralRemoteUrl(IUrl projectUrl, IResponder responder)
        {
            // Get the remote URL from the content
            using (var gitProvider = new GitProvider(responder))
            {
                gitProvider.WorkingFolder = projectUrl.ToFolder();

                // Proceed with importing if the project is a Central project.
                if (gitProvider.HasTorbeTraCentralRemote && gitProvider.Remotes.TryGetValue(MadCloudConstants.TorbeTraCentralRemoteName, out var remoteUrl))
                {
                    return remoteUrl;
                }
            }

            return null;
        }

        public async Task<ProjectSimplifiedModel> GetProjectBySourceUrlAsync(IUrl projectUrl, IResponder responder = null)
        {
            var remoteUrl = GetTorbeTraCentralRemoteUrl(projectUrl, responder);
            return remoteUrl is null ? null : await GetProjectByRemoteUrlAsync(remoteUrl.ToString());
        }

        public async Task LookupProject(int? projectId)
        {
            // A null id clears the dashboard; the project properties are then cleared too and
            // nothing else is looked up.
            mModel.ProjectDashboard = projectId.HasValue ? await mClient.GetProjectDashboard(projectId.Value) : null;
            if (mModel.ProjectDashboard == null)
            {
                mModel.SelectedProjectInfoCollection = null;
                return;
            }

            await LookupProjectProperties(projectId.Value);
            var licenses = (await GetAllUserLicenses());
            if (licenses != null)
            {
                // The license stays unchanged when the license list cannot be loaded.
                mModel.License = licenses.FirstOrDefault(l => l.Id == mModel.ProjectDashboard.LicenseId);
            }

            // Review map is rebuilt for this project so IsFileUpForReview reflects the dashboard
            // just loaded.
            await SetupReviewMap(mModel.ProjectDashboard.LicenseId, projectId.Value);
        }

        public async Task LookupProjectProperties(int projectId)
        {
            mModel.SelectedProjectInfoCollection = await mClient.GetProjectInfoCollection(projectId);
        }

        /// <summary>
        /// Gets all active licenses associated with the user
        /// </summary>
        public async Task<List<LicenseSimpleModel>> GetActiveUserLicenses()
        {
            return (await GetAllUserLicenses())?.Where(l => l.LicenseActivationStatus == LicenseActivationType.Active).ToList();
        }

        /// <summary>
        /// Gets ALL user licenses associated with the user.
        /// </summary>
        public async Task<List<LicenseSimpleModel>> GetAllUserLicenses()
        {
            return await mClient.GetLicensesCurrentUserSimple();
        }

        /// <summary>
        /// Gets local active plus old projects
        /// </summary>
        public async Task<List<ProjectSimplifiedWithTeamAndUserModel>> GetUserProjects(int licenseId)
        {
            var userId = mModel?.User?.Id;
            if (userId == null)
            {
                return null;
            }

            return await this.GetProjects(mModel.User.Id, licenseId);
        }
        
        /// <summary>
        /// Gets remote active plus old projects
        /// </summary>
        internal async Task<List<ProjectSimplifiedWithTeamAndUserModel>> GetProjects(string userId, int licenseId)
        {
            var projects = new List<ProjectSimplifiedWithTeamAndUserModel>();

            CloudList<ProjectSimplifiedWithTeamAndUserModel> page = null;

            // Pages are fetched until the server returns no next-page link; the first request
            // passes an empty string.
            do
            {
                string nextPageToken = page?.NextPageLink ?? string.Empty;

                page = await this.mClient.GetProjectByUser(userId, licenseId, nextPageToken);

                if (page != null && page.Items != null)
                {
                    projects.AddRange(page.Items);
                }
            }
            while (page != null && !string.IsNullOrEmpty(page.NextPageLink));

            return projects;
        }

        /// <summary>
        /// Gets all projects simplified for the specified license
        /// </summary>
        public async Task<List<ProjectSimplifiedModel>> GetProjectsSimplified(int licenseId)
        {
            if (mModel?.User == null)
            {
                return null;
            }

            return await this.mClient.GetProjectsSimplified(licenseId);
        }


        /// <summary>
        /// Get license storage usage
        /// </summary>
        public async Task<StorageInfoModel> GetStorageInfoForLicense(int licenseID)
        {
            return await mClient.GetStorageInfoForLicense(licenseID);
        }

        /// <summary>
        /// Get project storage usage
        /// </summary>
        public async Task<StorageInfoItemModel> GetStorageInfoForProject(int licenseID, int projectID)
        {
            return await mClient.GetStorageInfoForProject(licenseID, projectID);
        }

        /// <summary>
        /// Fetch project and determine binding type, returns true when bound to two servers:
        /// 1. Collaboration bound to TorbeTraCentral
        /// 2. Collaboration bound to Flare Server
        /// </summary>
        public async Task<bool> GetProjectIsDualBoundAsync(int projectId)
        {
            var projects = await mClient.GetProjectTree(projectId);
            if (projects != null)
            {
                // The project file is found by its ".flprj" extension; only the first match is
                // read.
                var projectTree = projects.FirstOrDefault(i => i.Name != null && i.Name.EndsWith(".flprj"));
                if (projectTree != null)
                {
                    using (var stream = await mClient.GetProjectPathContent(projectId, projectTree.Name))
                    {
                        if (stream != null)
                        {
                            // Throws if the primary editor does not implement IMadCloudEditor,
                            // because the cast gives null; the Try variant turns that into false.
                            return (Application.Shared.PrimaryMdiEditor as IMadCloudEditor).TryGetIsDualBoundProject(stream);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fetch project and determine binding type, returns true when bound to two servers:
        /// 1. Collaboration bound to TorbeTraCentral
        /// 2. Collaboration bound to Flare Server
        /// </summary>
        /// <returns>false when server, git client, git central endpoint is not reachable or user is not authenticated.</returns>
        public async Task<bool> TryGetProjectIsDualBoundAsync(int projectId)
        {
            try
            {
                return await GetProjectIsDualBoundAsync(projectId);
            }
            catch { }

            return false;
        }

        public async Task<ISourceControlProject> GetSourceControlProjectAsync(int projectId)
        {
            var projects = await mClient.GetProjectTree(projectId);
            if (projects != null)
            {
                var projectTree = projects.FirstOrDefault(i => i.Name != null && i.Name.EndsWith(".flprj"));
                if (projectTree != null)
                {
                    using (var stream = await mClient.GetProjectPathContent(projectId, projectTree.Name))
                    {
                        if (stream != null)
                        {
                            return (Application.Shared.PrimaryMdiEditor as ISourceControlProjectEditor).TryGetSourceControlProject(stream);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fetch project without exceptions, returns null on errors.
        /// </summary>
        public async Task<ISourceControlProject> TryGetSourceControlProjectAsync(int projectId)
        {
            try
            {
                return await GetSourceControlProjectAsync(projectId);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Load permissions for all categories
        /// </summary>
        protected async Task InitializeUserPermissionsMap()
        {
            // Null categories leave the map null, which CheckPermissions treats as not yet loaded
            // and loads again.
            var permissionCategories = await mClient.GetUserPermissionCategories();

            // run the actual initialize in the async call.
            this.PermissionsMap = permissionCategories != null ? new ConcurrentDictionary<int, PermissionCategoryModel>(permissionCategories.ToDictionary(a => a.Id, a => a)) : null;
        }

        /// <summary>
        /// Gets all user permissions for the provided license
        /// </summary>
        public async Task<List<PermissionModel>> GetUserPermissionsForLicense(int licenseID)
        {
            var userId = mModel?.User?.Id;
            if (userId == null)
            {
                return null;
            }

            return await mClient.GetUserPermissionsForLicense(mModel.User.Id, licenseID);
        }

        /// <summary>
        /// Gets all user permissions for the provided project
        /// </summary>
        public async Task<List<PermissionModel>> GetUserPermissionsForProject(int projectID)
        {
            var userId = mModel?.User?.Id;
            if (userId == null)
            {
                return null;
            }

            return await mClient.GetUserPermissionsForProject(mModel.User.Id, projectID);
        }

        public Task<CommitDetailsModel> GetCommitAsync(int projectId, string commitId)
        {
            return mClient.GetCommitAsync(projectId, commitId);
        }

        public async Task InitRemoteIfBoundAndMissingAsync(int? projectId = null)
        {
            var editor = Application.Shared.PrimaryMdiEditor;
            var prov = editor.SourceControlProvider;

            // fix repos that have lost their mad cloud central remote.
            if (prov?.IsGit == true && IsLoggedIn)
            {
                // This cast throws if a git provider does not implement IDistributedProvider.
                var dist = (IDistributedProvider)prov;
                var flareProject = editor.GetCurrentProject() as ISourceControlProject;
                var id = projectId ?? flareProject?.ContentCentralId;

                if (!dist.Remotes.ContainsKey(MadCloudConstants.TorbeTraCentralRemoteName) && id != null)
                {
                    var gitProject = await mClient.GetGitProject(id.Value);
                    if (gitProject != null)
                    {
                        // The registry setting picks both the repository URL and the kind of
                        // credential that is stored.
                        var url = IsSshUrl
                            ? new Url(gitProject.SshUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute)
                            : new Url(gitProject.HttpUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute);

                        if (IsSshUrl)
                        {
                            var keyProvider = CreateKeyProvider();
                            keyProvider.GenerateKeys();

                            // generate SSH key and upload to cloud
                            await this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey);

                            if (gitProject != null)
                            {
                                SavePassword(prov.WorkingFolder, url, keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                            }
                        }
                        else
                        {
                            // Retrive token to use with git, using HTTPS
                            var token = await this.mClient.GetUserToken();
                            SavePassword(prov.WorkingFolder, url, gitProject.Owner.Username, token.Token);
                        }

                        // Add and support password on the new remote
                        dist.AddRemote(url.ToString(), MadCloudConstants.TorbeTraCentralRemoteName);
                        prov.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Re-authenticates remote in provided provider to use currently logged in MadCloud user
        /// </summary>
        /// <param name="provider">Source control provider containing remotes to re-authenticate</param>
        /// <param name="projectId">Central server project ID assoicated with remotes</param>
        /// <returns>true if remotes were authenticated</returns>
        public async Task<bool> TrySupplyGitCredentialAsync(ISourceControlProvider provider, int? projectId)
        {
            if (IsLoggedIn && provider is ILoginProvider loginProvider)
            {
                try
                {
                    // Only HTTP or HTTPS central remotes get a token; SSH remotes return false.
                    if (provider.Remotes?.TryGetValue(MadCloudConstants.TorbeTraCentralRemoteName, out var remote) == true
                            && remote?.Scheme?.StartsWith("http", StringComparison.OrdinalIgnoreCase) == true)
                    {
                        // Get project if not provided
                        if (projectId == null)
                        {
                            var projectModel = await GetProjectByRemoteUrlAsync(remote.ToString());
                            projectId = projectModel?.Id;
                        }
                        if (projectId != null)
                        {
                            // Updated token and torbetra central supply to current session.
                            var model = await mClient.GetGitProject(projectId.Value);
                            var token = await mClient.GetUserToken();

                            if (model?.Owner != null && !string.IsNullOrEmpty(token?.Token))
                            {
                                SavePassword(provider.WorkingFolder, remote, model.Owner.Username, token.Token);
                                loginProvider.SupplyCredential(remote, model.Owner.Username, token.Token);
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure while loading the project, token or credentials is reported as
                    // false.
                    return false;
                }
            }
            return false;
        }

        public async Task<IDistributedProvider> InitDatabaseAndAssignWorkdirAsync(IResponder responder, int projectId, IUrl workdir)
        {
            var projectModel = await this.mClient.GetGitProject(projectId);

            // The clone goes into a separate ".git" folder under workdir, which is removed first
            // so choosing the same folder again does not clash with an earlier clone.
            var rawFolder = workdir.AddFolder(".git");
            var url = IsSshUrl ? new Url(projectModel.SshUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute) : new Url(projectModel.HttpUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute);

            UserTokenModel token = null;
            RsaKeyProvider keyProvider = null;

            if (IsSshUrl)
            {
                keyProvider = this.CreateKeyProvider();
                keyProvider.GenerateKeys();

                // generate SSH key and upload to cloud
                await this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey);

                if (projectModel != null)
                {
                    SavePassword(workdir, url, keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                }
            }
            else
            {
                // Retrieve token to use with git
                token = await this.mClient.GetUserToken();

                SavePassword(workdir, url, projectModel.Owner.Username, token.Token);
            }

            // Clone!
            var gitProvider = new GitProvider(responder);
            gitProvider.WorkingFolder = workdir;

            // cleanup raw folder if someone selects the same folder again
            FileSystem.Shared.TryDeleteFolder(rawFolder);
            
            if (!IsSshUrl)
            {
                gitProvider.SupplyCredential(url, projectModel.Owner.Username, token.Token);
            }
            else
            {
                gitProvider.SupplyCredential(url, new Url(keyProvider.PublicKeyPath), new Url(keyProvider.PrivateKeyPath));
            }
            
            // Throws the provider's own error when it has one, otherwise a generic error that
            // names the URL.
            if (!gitProvider.CloneRepo(url, rawFolder, true, workdir))
            {
                throw gitProvider.LastException ?? new Exception(string.Format(S.Get("#MadCloudController_Step_08", "Clone failed: {0}"), url));
            }

            // The clone's only remote is replaced by one with the central name so the rest of the
            // code can find it.
            var remote = gitProvider.Remotes.First();

            gitProvider.RemoveRemote(remote.Key);
            gitProvider.AddRemote(remote.Value.ToString(), MadCloudConstants.TorbeTraCentralRemoteName);
            gitProvider.IsEnabled = true;

            // setup the provider..
            Application.Shared.PrimaryMdiEditor.AddSourceControlProvider(gitProvider);

            return gitProvider;
        }

        public async Task<bool> ImportProject(IResponder responder, Models.ImportMadCloudModel cloudModel, IUrl destinationFolder)
        {
            var projectModel = await this.mClient.GetGitProject(cloudModel.SelectedProject.Id);

            var url = IsSshUrl ? new Url(projectModel.SshUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute) : new Url(projectModel.HttpUrlToRepo, UrlParseOptions.Empty, UriKind.RelativeOrAbsolute);

            UserTokenModel token = null;
            RsaKeyProvider keyProvider = null;

            if (IsSshUrl)
            {
                keyProvider = this.CreateKeyProvider();
                keyProvider.GenerateKeys();

                // generate SSH key and upload to cloud
                await this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey);

                if (projectModel != null)
                {
                    SavePassword(destinationFolder, url, keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                }
            }
            else
            {
                // Retrieve token to use with git
                token = await this.mClient.GetUserToken();

                SavePassword(destinationFolder, url, projectModel.Owner.Username, token.Token);
            }

            using (var gitProvider = new GitProvider(responder))
            {
                // The global git name and email are set only when both are empty, so existing user
                // settings are kept.
                InitGlobalGitUserInfoIfNotPresent(gitProvider);

                gitProvider.DatabaseRoot = new Url(url);
                gitProvider.WorkingFolder = destinationFolder;

                if (IsSshUrl)
                {
                    gitProvider.SupplyCredential(url, new Url(keyProvider.PublicKeyPath), new Url(keyProvider.PrivateKeyPath));
                }
                else
                {
                    gitProvider.SupplyCredential(url, projectModel.Owner.Username, token.Token);
                }
                gitProvider.ExecContext = ExecContext;

                var result = gitProvider.CloneRepo(new Url(url), destinationFolder);
                if (result)
                {
                    InitLocalGitUserInfo(gitProvider);

                    // initialize remote host name
                    if (destinationFolder.AddFile(".git").DoesDirectoryExist() && gitProvider.Remotes.Count > 0)
                    {
                        var remote = gitProvider.Remotes.First().Key;
                        gitProvider.RenameRemote(remote, MadCloudConstants.TorbeTraCentralRemoteName);
                    }

                    gitProvider.IsEnabled = true;
                }

                // A successful clone can still be reported as failed when the provider recorded a
                // failure.
                return result && !gitProvider.Failed;
            }
        }

        public async Task<bool> CloneProject(IResponder responder, IImportMadCloudModel cloudModel, IUrl destinationFolder, string user, string password, int currentProjectId, string branchName = null)
        {
            // This runs during project clone in FLX, prior to flx being initialized. Use global synchronization context.
            await new SynchronizationContextRemover();

            // Check current project cloud license, project must exist on license.
            if (cloudModel.SelectedProject.Id != currentProjectId)
            {
                var assureLicensesResult = await mClient.GetAssureProjectsSameLicense(cloudModel.SelectedProject.Id, currentProjectId);
                if (!(assureLicensesResult?.Succeeded ?? false))
                {
                    return false;
                }
            }

            // get the url to the git repository
            var projectModel = await this.mClient.GetGitProject(cloudModel.SelectedProject.Id);
            var url = projectModel.HttpUrlToRepo;

            using (var gitProvider = new GitProvider(responder))
            {
                gitProvider.ExecContext = ExecContext;

                return gitProvider.CloneRepo(
                    new Url(url),
                    destinationFolder,
                    user,
                    password,
                    true,
                    branchName);
            }
        }

        public async Task<bool> CloneProject(IResponder responder, IImportMadCloudModel cloudModel, IUrl destinationFolder, IUrl priv, IUrl pub, int currentProjectId)
        {
            // This runs during project clone in FLX, prior to flx being initialized. Use global synchronization context.
            await new SynchronizationContextRemover();

            // Check current project cloud license, project must exist on license.
            var assureLicensesResult = await mClient.GetAssureProjectsSameLicense(cloudModel.SelectedProject.Id, currentProjectId);
            if (!(assureLicensesResult?.Succeeded ?? false))
            {
                return false;
            }

            // get the url to the git repository
            var projectModel = await this.mClient.GetGitProject(cloudModel.SelectedProject.Id);
            var url = projectModel.SshUrlToRepo;

            using (var gitProvider = new GitProvider(responder))
            {
                gitProvider.ExecContext = ExecContext;
                return gitProvider.CloneRepo(new Url(url), destinationFolder, priv, pub);
            }
        }

        /// <summary>
        /// Bind project to cloud, if project is null create a new project. Binding to an existing project will remove any flare taskflows.
        /// </summary>
        public BindProjectStatus BindProject(IResponder responder, ISourceControlProject project, Models.BindProjectModel createProjectModel)
        {
            return BindProject(responder, project, mModel, createProjectModel);
        }

        public async Task<Models.BindProjectModel> GetBindProjectModelAsync(ISourceControlProject project)
        {
            var gitProvider = project?.SourceControlProvider as GitProvider;
            var firstCommitId = gitProvider?.GetFirstCommitId();
            var createProjectModel = new Models.BindProjectModel
            {
                AllowCreateNewProject = project != null,
                BindType = project != null ? BindProjectType.CreateNewProject : BindProjectType.ExistingProject,
                ProjectName = project != null ? project.SourceUrl.GetFileName() : "New Project",
                ProjectDescription = string.Empty,
                FirstCommitId = firstCommitId,
                SelectedLicense = mModel.License
            };

            if (gitProvider == null && project != null)
            {
                createProjectModel.SourceControlProviderType = project.SourceControlProviderType;
                createProjectModel.SourceControlDatabase = project.SourceControlDatabase;
                createProjectModel.SourceControlDatabaseRoot = project.SourceControlDatabaseRoot;
            }

            var licenses = await this.GetActiveUserLicenses();

            if (licenses != null)
            {
                licenses = licenses.OrderBy(l => l.KeyLabel).ToList();
                createProjectModel.UserLicenses = new ObservableCollection<LicenseSimpleModel>(licenses);
            }

            createProjectModel.UserProjects = await GetProjectsSimplified(createProjectModel.SelectedLicense.Id);

            return createProjectModel;
        }

        /// <summary>
        /// Only CreateNewProject bindings do work; with ExistingProject the dialog runs with
        /// nothing to do and the status stays unbound.
        /// </summary>
        public BindProjectStatus BindProject(IResponder responder, ISourceControlProject project, MadCloudModel madCloudModel, Models.BindProjectModel createProjectModel)
        {
            var status = new BindProjectStatus();

            // Only GIT is supported for now
            var existingSourceControl = project != null && project.HasLocalGitProvider ? project.SourceControlProvider : null;
            // A new project needs a local project to upload, so without one an empty status is
            // returned.
            if (project == null && createProjectModel.BindType == BindProjectType.CreateNewProject)
            {
                return status;
            }

            var bindToExistingProject = createProjectModel.SelectedProject != null;
            // The storage check is made only when a new cloud project will be created, using the
            // selected license.
            if (!bindToExistingProject && !CentralHasSufficientStorageForPush(createProjectModel.SelectedLicense.Id, null))
            {
                status.Error = new Exception(S.Get("#MadCloudController_Step_01", "You do not have enough storage space in Flare Online to upload these files."));
                return status;
            }

            using (var dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get("#MadCloudController_Step_02", "Binding project...");
                dialog.DelayVisibility = false;
                // Cancel aborts the background thread; the ThreadAbortException handler below then
                // cancels the token so the async bind steps stop.
                dialog.AbortBackgroundThreadOnCancel = true;

                dialog.BackgroundJob += (sender, e) =>
                {
                    // cancel when thread is aborted (via CancelButton)
                    var cancellation = new CancellationTokenSource();

                    try
                    {
                        var distributedProvider = existingSourceControl as IDistributedProvider;

                        if (createProjectModel.BindType == BindProjectType.CreateNewProject)
                        {
                            if (bindToExistingProject)
                            {
                                status.WasBound = BindToExistingProjectAsync(responder, project, distributedProvider, createProjectModel.SelectedProject.Id).Result;
                            }
                            else
                            {
                                status.WasBound = BindToNewProjectAsync(responder, project, createProjectModel, existingSourceControl, cancellation.Token).Result;
                            }
                        }
                    }
                    catch (AggregateException ex)
                    {
                        status.Errors = ex.InnerExceptions.ToList();
                    }
                    catch (Exception ex)
                    {
                        if (ex is ThreadAbortException)
                        {
                            cancellation.Cancel();
                        }

                        status.Error = ex;
                        dialog.CloseDialog(DialogResult.Cancel);
                    }
                };

                // Any result other than OK, including an error that closed the dialog, clears the
                // project binding and the central id.
                if (dialog.Run(Application.Shared.PrimaryMdiEditor?.GetParentWindow(Application.Shared.PrimaryMdiEditor)) != DialogResult.OK)
                {
                    // user canceled binding, cleanup model
                    status.WasBound = false;
                    var projectModel = madCloudModel.ProjectDashboard;
                    if (projectModel != null)
                    {
                        CleanupProjectModel(projectModel.Id, project).Wait();
                    }
                    this.ClearProject();

                    // clear central id from project model not during the initial checkout for clone from repository.
                    if (project?.ContentCentralId != null)
                    {
                        project.ContentCentralId = null;
                    }
                }
            }

            return status;
        }

        private async Task<bool> BindToExistingProjectAsync(IResponder responder, ISourceControlProject project, IDistributedProvider distributedProvider, int projectId)
        {
            // A project that already has a local git provider keeps its files and only gets the
            // central remote again; otherwise a new clone is made into the project folder.
            if (distributedProvider != null)
            {
                // remove name of the existing remote
                distributedProvider.RemoveRemote(MadCloudConstants.TorbeTraCentralRemoteName);

                // init remote and save authentication tokens
                await InitRemoteIfBoundAndMissingAsync(projectId);
            }
            else
            {
                // Initialize the database local to the source code folder.
                await InitDatabaseAndAssignWorkdirAsync(responder, projectId, project.SourceUrl.ToBaseUrl());
            }

            // The central id is set only after the remote or clone succeeded; a failure throws
            // before this line.
            project.ContentCentralId = projectId;

            return true;
        }

        private async Task<bool> BindToNewProjectAsync(IResponder responder, ISourceControlProject project, Models.BindProjectModel createProjectModel, ISourceControlProvider existingSourceControl, CancellationToken cancellation)
        {
            // The key pair is made and uploaded even for HTTPS bindings, before the cloud project
            // exists.
            var keyProvider = CreateKeyProvider();

            // generate user's public key
            await this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey);

            if (cancellation.IsCancellationRequested)
            {
                return false;
            }

            var projectModel = await mClient.CreateProject(createProjectModel.ProjectName, createProjectModel.ProjectDescription, createProjectModel.SelectedLicense.Id);

            if (cancellation.IsCancellationRequested)
            {
                return false;
            }

            // the model was not created or token could not be acquired.
            if (projectModel == null)
            {
                throw new CloudControllerBindException(S.Get("#MadCloudController_Step_03", "Unable to create project on the server"), BindProjectErrorCodes.CloudProjectNotCreated);
            }

            // model was created but the repository was not
            if (!projectModel.SourceControlProjectId.HasValue)
            {
                await CleanupProjectModel(projectModel, project);
                throw new CloudControllerBindException(S.Get("#MadCloudController_Step_04", "Unable to create git repository on the server"), BindProjectErrorCodes.CloudGitRepoNoCreated);
            }

            // retrieve git repository info to get the URL to the repository
            var gitProject = await this.mClient.GetGitProject(projectModel.Id);
            string url = IsSshUrl ? gitProject?.SshUrlToRepo : gitProject?.HttpUrlToRepo;
            if (gitProject == null || string.IsNullOrEmpty(url))
            {
                await CleanupProjectModel(projectModel, project);
                throw new CloudControllerBindException(S.Get("#MadCloudController_Step_05", "Unable to get the git repository binding information"), BindProjectErrorCodes.CloudUnableToGetRepository);
            }

            GitProvider gitProvider = null;

            try
            {
                gitProvider = existingSourceControl as GitProvider ?? new GitProvider(responder);

                // A new repository must be initialized and committed when no git provider existed;
                // an existing one is only pushed.
                var initRepo = existingSourceControl != gitProvider;
                // The central id must be set before InitLocalRepository, which reads it to
                // unprotect the branch.
                SetProjectContentCentralId(project, projectModel.Id);

                var success = false;
                if (IsSshUrl)
                {
                    // SSH URL, so HttpUrltoRepo isn't valid, api must return a SshUrltoRepo
                    if (initRepo)
                    {
                        success = await InitLocalRepository(project, url, gitProvider, gitProvider, keyProvider);
                    }
                    else
                    {
                        success = PushLocalRepoToServer(url, gitProvider, gitProvider, keyProvider.PrivateKeyPath, keyProvider.PublicKeyPath);
                    }
                }
                else
                {
                    // Not SSH to git URL, so HTTP
                    var token = await this.mClient.GetUserToken();

                    if (token == null)
                    {
                        await CleanupProjectModel(projectModel, project);
                        throw new CloudControllerBindException(S.Get("#MadCloudController_Step_11", "Unable to get repository information."), BindProjectErrorCodes.CloudUnableToGetRepository);
                    }

                    if (initRepo)
                    {
                        success = await InitLocalRepository(project, url, gitProvider, gitProvider, gitProject.Owner.Username, token.Token);
                    }
                    else
                    {
                        success = PushLocalRepoToServer(url, gitProvider, gitProvider, gitProject.Owner.Username, token.Token);
                    }
                }

                if (cancellation.IsCancellationRequested)
                {
                    return false;
                }

                if (success)
                {
                    // Update training environment project on file after first check-in.
                    if (mClient.IsApiRunningLocally)
                    {
                        var gitBranch = gitProvider.GetCurrentBranch();
                        // Only when the API runs locally is the first commit reported, using
                        // "master" when the branch name is empty.
                        await mClient.ProjectGitCommited(projectModel.Id, true, string.IsNullOrEmpty(gitBranch) ? "master" : gitBranch);
                    }

                    // Release protection from default branch, so assigned users can push..
                    var boundGitProject = await mClient.GetGitProject(project.ContentCentralId.Value);
                    // The default branch name is fixed as "master" here.
                    await mClient.UnprotectBranch(boundGitProject.Id, "master");

                    if (initRepo)
                    {
                        // set the provider in the new flxng perspective, otherwise proj.UpdateSet as well otherwise local changes are missed."
                        gitProvider.ExecContext = new ExecContext(Application.Shared.PrimaryMdiEditor);
                        gitProvider.IsEnabled = true;
                    }

                    Application.Shared.PrimaryMdiEditor.AddSourceControlProvider(gitProvider);

                    return true;
                }

                await CleanupProjectModel(projectModel, project);

                // initial check in failed.
                if (IsSshUrl && !IsGitExe)
                {
                    throw new CloudControllerBindException(S.Get("#MadCloudController_Step_10", "For bindings using SSH on newer versions of Windows 10, you must have git.exe installed, which you can download from here: https://git-scm.com/download/win."), BindProjectErrorCodes.LocalStageFilesFailed);
                }

                throw new CloudControllerBindException(S.Get("#MadCloudController_Step_06", "Unable to add files to local git repository"), BindProjectErrorCodes.LocalStageFilesFailed);
            }
            finally
            {
                // A provider created here is disposed unless it is the existing one or has become
                // the editor's cloud provider.
                if (gitProvider != existingSourceControl && gitProvider != Application.Shared.PrimaryMdiEditor.CloudProvider)
                {
                    gitProvider.Dispose();
                }
            }
        }

        public async Task BindRepoToProjectAsync(Editor editor, ISourceControlProject project)
        {
            // Idle events are disabled during the bind, and the finally block restores the count
            // and calls PostBind even if a step throws.
            editor.DisableIdleEvents++;

            try
            {
                // Release source control..
                project.PrepareForBind();

                var uid = Guid.NewGuid().ToString();
                var gitIndex = project.BaseUrl.AddFile(".git");
                var baseUrl = project.BaseUrl.Clone();
                var name = "Git";
                var excludes = project.ExcludeList;

                var provider = Application.Shared.TryLoadSourceControlProvider(uid, gitIndex, baseUrl, project.BaseUrl, name);
                provider.LocalCacheFolder = project.SourceControlLocalCacheFolder;
                provider.ExcludeFolders = excludes;

                if (editor.AddSourceControlProvider(provider))
                {
                    provider.FileSetEvent += new FileSetEventHandler(editor.OnFileSetEvent1);
                }

                provider.KeepCheckedOutAction = KeepCheckedOutActionType.Ignore;

                // Set the Provider
                var gitProvider = provider as IDistributedProvider;
                var loginProvider = provider as ILoginProvider;
                var certProvider = provider as ICertificateProvider;

                if (gitProvider != null && loginProvider != null)
                {
                    // Requires the project to have a central id; ContentCentralId.Value throws
                    // when it is null.
                    var gitProject = await mClient.GetGitProject(project.ContentCentralId.Value);
                    // ...determine protocol to use..
                    if (this.IsSshUrl)
                    {
                        // generate user's public key
                        var keyProvider = this.CreateKeyProvider();
                        keyProvider.GenerateKeys();

                        // generate SSH key and upload to Central
                        await this.mClient.SaveSshKey(mModel.User.Id, LicenseController.MachineFingerprint, keyProvider.PublicKey);
                        if (gitProject != null)
                        {
                            SavePassword(provider.WorkingFolder, gitProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], keyProvider.PublicKeyPath, keyProvider.PrivateKeyPath);
                        }

                        // And set the password manually.
                        certProvider.SupplyCredential(gitProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], new Url(keyProvider.PublicKeyPath), new Url(keyProvider.PrivateKeyPath));
                        keyProvider = null;
                    }
                    else
                    {
                        // should be reliably be HTTPS to URL, retrieve token from central to use with git
                        var token = await this.mClient.GetUserToken();

                        // Note: save what user is supplying.
                        SavePassword(provider.WorkingFolder, gitProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], gitProject.Owner.Username, token.Token);
                        loginProvider.SupplyCredential(gitProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], gitProject.Owner.Username, token.Token);
                    }

                    // Push any changes to central..
                    gitProvider.Push(MadCloudConstants.TorbeTraCentralRemoteName);

                    // Release protection from default branch, so assigned users can push..
                    if (gitProject != null)
                    {
                        await mClient.UnprotectBranch(gitProject.Id, "master");
                    }
                }

                // Event up to mcc msg handler on central bind for msg support... implements ITorbeTraCentralBindProvider.
                IMadCloudEditor msgHandler = editor as IMadCloudEditor;
                if (msgHandler != null)
                {
                    msgHandler.OnCentralBind();
                }
            }
            finally
            {
                editor.DisableIdleEvents--;
                project.PostBind();
            }
        }

        /// <summary>
        /// Use ContentCentralId? over Project because of the initial checkout hand-off from torbetra central to the Clone function.
        /// </summary>
        private void SetProjectContentCentralId(ISourceControlProject project, int? contentCentralId)
        {
            if (project == null)
                return;
            project.ContentCentralId = contentCentralId;
        }

        private async Task CleanupProjectModel(ProjectModel projectModel, ISourceControlProject project)
        {
            SetProjectContentCentralId(project, null);
            await this.mClient.DeleteProject(projectModel.Id);
        }

        /// <summary>
        /// Unlike the other overload, this one only clears the local central id and deletes nothing
        /// on the server.
        /// </summary>
        private async Task CleanupProjectModel(int? projectId, ISourceControlProject project)
        {
            SetProjectContentCentralId(project, null);
        }

        private RsaKeyProvider CreateKeyProvider()
        {
            // for now only support a key per user not in windows isolated storage (it seems to have value type issues)
            var userName = GetUserName();
            // The key files are named after the user name's hash code; string hash codes differ
            // between processes on .NET Core but are stable on .NET Framework.
            var keyProvider = new RsaKeyProvider(!string.IsNullOrEmpty(userName) ? userName.GetHashCode().ToString() : null);

            var pub = keyProvider.PublicKeyPath;
            var priv = keyProvider.PrivateKeyPath;

            // A half-present key pair is removed and made again, so the public and private files
            // always belong together.
            if (!pub.DoesFileExist() || !priv.DoesFileExist())
            {
                if (pub.DoesFileExist())
                {
                    FileSystem.Shared.TryDeleteFile(pub);
                }

                if (priv.DoesFileExist())
                {
                    FileSystem.Shared.TryDeleteFile(priv);
                }

                if (!keyProvider.GenerateKeys())
                {
                    throw new CloudControllerBindException(S.Get("#MadCloudController_Step_09", "Unable to generate ssh keys"), BindProjectErrorCodes.SshKeysNotGenerated);
                }
            }
            return keyProvider;
        }

        /// <summary>
        /// Copies user's information from central first name, last name, email as the git user.
        /// </summary>
        private void InitGlobalGitUserInfoIfNotPresent(IDistributedProvider disp)
        {
            if (string.IsNullOrEmpty(disp.GlobalName) && string.IsNullOrEmpty(disp.GlobalEmail))
            {
                disp.GlobalEmail = mModel.User.Email;
                // Example: first name "Ann" and last name "Lee" give the git name "Ann Lee".
                disp.GlobalName = mModel.User.FirstName + " " + mModel.User.LastName;
            }
        }

        /// <summary>
        /// Copies user's information from central first name, last name, email as the git user.
        /// </summary>
        private void InitLocalGitUserInfo(IDistributedProvider disp)
        {
            disp.LocalEmail = mModel.User.Email;
            disp.LocalName = mModel.User.FirstName + " " + mModel.User.LastName;
        }

        private async Task<bool> InitLocalRepository(ISourceControlProject project, string repo, IDistributedProvider distributedProvider, ILoginProvider loginProvider, string username, string token)
        {
            // Initialize git provider
            InitGlobalGitUserInfoIfNotPresent(distributedProvider);
            distributedProvider.InitLocal(project.BaseUrl);
            InitLocalGitUserInfo(distributedProvider);
            // Files are staged and committed before the remote is set, so the push below sends the
            // initial commit.
            distributedProvider.StageFiles(project.GetFilesForRepo(), S.Get("#MadCloudController_Step_12", "Initial commit by Flare"));
            distributedProvider.RemoveRemote(MadCloudConstants.TorbeTraCentralRemoteName);
            distributedProvider.AddRemote(repo, MadCloudConstants.TorbeTraCentralRemoteName);
            loginProvider.SupplyCredential(new Url(repo), username, token);
            SavePassword((distributedProvider as ISourceControlProvider).WorkingFolder, distributedProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], loginProvider.User, loginProvider.Password);

            // Push..
            distributedProvider.Push(MadCloudConstants.TorbeTraCentralRemoteName);

            // Release protection from default branch, so assigned users can push..
            var boundGitProject = await mClient.GetGitProject(project.ContentCentralId.Value);
            await mClient.UnprotectBranch(boundGitProject.Id, "master");
            return true;
        }

        private async Task<bool> InitLocalRepository(ISourceControlProject project, string sshRepo, IDistributedProvider distributedProvider, ICertificateProvider certProvider, RsaKeyProvider keyProvider)
        {
            // Initialize git provider
            InitGlobalGitUserInfoIfNotPresent(distributedProvider);
            distributedProvider.InitLocal(project.BaseUrl);
            InitLocalGitUserInfo(distributedProvider);

            // When staging fails, nothing is pushed and the remote is left unchanged; false is
            // returned.
            var staged = distributedProvider.StageFiles(project.GetFilesForRepo(), S.Get("#MadCloudController_Step_12", "Initial commit by Flare"));
            if (staged)
            {
                distributedProvider.RemoveRemote(MadCloudConstants.TorbeTraCentralRemoteName);
                distributedProvider.AddRemote(sshRepo, MadCloudConstants.TorbeTraCentralRemoteName);
                certProvider.SupplyCredential(new Url(sshRepo), new Url(keyProvider.PublicKeyPath), new Url(keyProvider.PrivateKeyPath));
                SavePassword((distributedProvider as ISourceControlProvider).WorkingFolder, distributedProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], certProvider.PublicKeyFile, certProvider.PrivateKeyFile);

                // Push..
                distributedProvider.Push(MadCloudConstants.TorbeTraCentralRemoteName);
                // The result comes from the provider's failure flag, because Push returns no
                // value.
                staged = !(distributedProvider as ISourceControlProvider).Failed;

                // Release protection from default branch, so assigned users can push..
                var boundGitProject = await mClient.GetGitProject(project.ContentCentralId.Value);
                await mClient.UnprotectBranch(boundGitProject.Id, "master");
            }
            return staged;
        }

        private bool CentralHasSufficientStorageForPush(int licenseId, int? projectId)
        {
            var projectSize = 0L;
            var usedCloudStorage = 0L;
            var maxCloudStorage = 0L;
            var previousStorageByProject = 0L;

            // The current project is read before the dialog; a null project makes GetProjectSize
            // throw inside the background job.
            var project = Application.Shared.PrimaryMdiEditor.GetCurrentProject() as ISourceControlProject;
            var editor = Application.Shared.PrimaryMdiEditor;

            using (var dialog = new ThreadProgressDialog())
            {
                dialog.InitLocalizedStrings();
                dialog.Text = S.Get("#MadCloudController_Step_13", "Checking available cloud storage...");
                dialog.DelayVisibility = false;
                dialog.AbortBackgroundThreadOnCancel = true;

                dialog.BackgroundJob += (sender, e) =>
                {
                    projectSize = project.GetProjectSize();
                    if (projectId != null)
                    {
                        var getStorageForProject = GetStorageInfoForProject(licenseId, projectId.Value);
                        getStorageForProject.Wait();
                        var projectResult = getStorageForProject.Result;
                        if (projectResult != null)
                        {
                            previousStorageByProject = projectResult.Size;
                        }
                    }

                    var getStorageTask = GetStorageInfoForLicense(licenseId);
                    getStorageTask.Wait();
                    var storageSpace = getStorageTask.Result;
                    if (storageSpace != null)
                    {
                        maxCloudStorage = storageSpace.MaxStorageSpace;
                        usedCloudStorage = storageSpace.UsedStorageSpace;
                    }
                };

                // A cancelled or failed check counts as insufficient storage.
                if (dialog.Run(editor?.GetParentWindow(editor)) != DialogResult.OK)
                {
                    return false;
                }

                // The project's stored size is taken off first, so a re-push only counts the
                // growth. Example: 900 used - 100 by project + 150 new = 950, allowed when max is
                // at least 950.
                if (usedCloudStorage - (previousStorageByProject) + projectSize > maxCloudStorage)
                {
                    return false;
                }
            }

            return true;
        }

        private bool PushLocalRepoToServer(string repo, IDistributedProvider distributedProvider, ICertificateProvider certProvider, IUrl priv, IUrl pub)
        {
            distributedProvider.RemoveRemote(MadCloudConstants.TorbeTraCentralRemoteName);
            distributedProvider.AddRemote(repo, MadCloudConstants.TorbeTraCentralRemoteName);
            certProvider.SupplyCredential(new Url(repo), pub, priv);
            SavePassword((distributedProvider as ISourceControlProvider).WorkingFolder, distributedProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], pub, priv);

            // Push..
            distributedProvider.Push(MadCloudConstants.TorbeTraCentralRemoteName);
            return true;
        }

        private bool PushLocalRepoToServer(string repo, IDistributedProvider distributedProvider, ILoginProvider loginProvider, string username, string token)
        {
            distributedProvider.RemoveRemote(MadCloudConstants.TorbeTraCentralRemoteName);
            distributedProvider.AddRemote(repo, MadCloudConstants.TorbeTraCentralRemoteName);
            loginProvider.SupplyCredential(new Url(repo), username, token);
            SavePassword((distributedProvider as ISourceControlProvider).WorkingFolder, distributedProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName], username, token);

            // Push..
            distributedProvider.Push(MadCloudConstants.TorbeTraCentralRemoteName);
            return true;
        }

        private string GetUserName()
        {
            if (mModel == null || mModel.User == null)
            {
                return null;
            }

            return mModel.User.UserName;
        }

        private void InitializeCaches()
        {
            PermissionsMap = new ConcurrentDictionary<int, PermissionCategoryModel>();
        }

        /// <summary>
        /// Writes out repo username and passwords, as well as ssh keypairs to safe directory.
        /// </summary>
        /// <param name="working">Any path on the working file system, local to user's machine</param>
        /// <param name="remote">Include the scheme on the Remote server: http://, https://, ssh://, or flare://</param>
        /// <param name="pub">Public key file</param>
        /// <param name="priv">Private key file</param>
        private void SavePassword(IUrl working, IUrl remote, IUrl pub, IUrl priv)
        {
            var project = working.ToNormalizedPlainPath().ToUrl();
            // The password store is keyed by the working folder's path hash, so each working
            // folder has its own store.
            var pswd = new PasswordSafe(project.GetHashCode().ToString());
            pswd.Load();
            // Here the credential slots hold the private and public key file paths instead of a
            // user and password.
            pswd.AddCredential(remote.NormalizedPlainPath, project.ToFileSystemPath(), priv.ToFileSystemPath(), pub.ToFileSystemPath());
            pswd.Save();
        }

        private void SavePassword(IUrl working, IUrl remote, string user, string pass)
        {
            var project = working.ToNormalizedPlainPath().ToUrl();
            var pswd = new PasswordSafe(project.GetHashCode().ToString());
            pswd.Load();
            pswd.LookupCredential(remote.NormalizedPlainPath, project.ToFileSystemPath(), out string oldUser, out string oldPass);
            // Credentials are replaced only when both user and password were stored before;
            // otherwise the new entry is just added.
            if (!string.IsNullOrEmpty(oldUser) && !string.IsNullOrEmpty(oldPass))
            {
                pswd.RemoveCredential(remote.NormalizedPlainPath, project.ToFileSystemPath());
            }

            pswd.AddCredential(remote.NormalizedPlainPath, project.ToFileSystemPath(), user, pass);
            pswd.Save();
        }

        public async Task SetProjectInfoAsync(ISourceControlProject project)
        {
            // cloud model never changes after assignment
            if (project?.ContentCentralId == null)
            {
                var model = await this.GetProjectBySourceControlAsync(project);
                if (project != null)
                    project.ContentCentralId = model?.Id;
            }

            // only update project info if not provided and changed values differ
            if (project?.ContentCentralId == null || mModel.ProjectDashboard?.Id != project.ContentCentralId.Value)
            {
                await LookupProject(project?.ContentCentralId);
            }
        }

        public void Dispose()
        {
            mModel.UserChanged -= OnUserChanged;
        }
    }
}
