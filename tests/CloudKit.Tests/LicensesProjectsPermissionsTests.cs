/*
 * Tests licenses, storage figures, project lookups and the push and pull permission checks of the
 * controller that SignIn returns. Each test adds and signs in a fresh user, so that user's license
 * holds only that test's projects. License status, storage limits, permissions and project status
 * are set directly on the fixture's server, and the controller's answers are compared with them.
 * Local projects are .flprj files opened in the shared application editor. They can be made into
 * git repositories, pushed to the cloud project's remote through the git command line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit;
using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Domain.Projects;
using TELTATRO.CloudServer;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Licenses and storage, projects, and the push/pull permission checks, through
    /// the "Console" controller and client as the registry joins them.
    /// </summary>
    public class LicensesProjectsPermissionsTests : IClassFixture<CloudFixture>
    {
        /// <summary>
        /// Shared by every test of the class; the fresh user per test keeps their licenses apart.
        /// </summary>
        private readonly CloudFixture mCloud;

        public LicensesProjectsPermissionsTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        /// <summary>
        /// Re-resolved on each use from mCloud.Container, which every SignIn replaces, so it
        /// follows the latest sign-in.
        /// </summary>
        private MadCloudClient Client => (MadCloudClient)mCloud.Container.GetInstance<IMadCloudClient>();

        [Fact]
        public async Task LicensesStorageAndLicenseUsersComeFromTheCloud()
        {
            // A fresh user's license starts Inactive, as the next assertions show, and holds no
            // projects before this one.
            var controller = SignInNewUser(out var owner);
            var license = owner.LicenseId;
            var project = await Client.CreateProject("Storage", null, license);
            mCloud.Server.SetMaxStorage(license, 5000000);

            // A newly added license is reported as Inactive and so is missing from the active
            // list.
            Assert.Equal(LicenseActivationType.Inactive, Assert.Single(await controller.GetAllUserLicenses(), l => l.Id == license).LicenseActivationStatus);
            Assert.Empty(await controller.GetActiveUserLicenses());

            var storage = await controller.GetStorageInfoForLicense(license);
            var item = await controller.GetStorageInfoForProject(license, project.Id);
            Assert.Equal(5000000, storage.MaxStorageSpace);
            Assert.True(item.Size > 0);
            // The project is the license's only one, so its stored size equals the license's whole
            // used space.
            Assert.Equal(item.Size, storage.UsedStorageSpace);
            Assert.Equal(owner.Id, Assert.Single(await controller.GetLicenseUsers(license)).Id);

            mCloud.Server.SetLicenseStatus(license, (int)LicenseActivationType.Active);
            // The model's license is checked only after RefreshLicenseStatus, which brings the
            // status just set on the server into the model.
            await Client.RefreshLicenseStatus();
            Assert.Equal(LicenseActivationType.Active, controller.MadCloudModel.License.LicenseActivationStatus);
            Assert.Equal(license, Assert.Single(await controller.GetActiveUserLicenses()).Id);
        }

        [Fact]
        public async Task ProjectsAreListedLookedUpAndFoundByTheirRemote()
        {
            var controller = SignInNewUser(out var owner);
            var license = owner.LicenseId;
            var id = (await Client.CreateProject("Guide", "The guide", license)).Id;
            var other = (await Client.CreateProject("Other", null, license)).Id;
            // Left unbound so the .flprj has no ContentCentralId; pushed so the project has a git
            // remote that the lookups below identify it by.
            var local = await OpenLocalProjectAsync(id, bound: false, pushed: true);
            // The remote's URL is read from the opened project's source control provider under the
            // central remote name.
            var remote = local.SourceControlProvider.Remotes[MadCloudConstants.TorbeTraCentralRemoteName].ToString();

            // Both listing calls return the license's two projects; ids are sorted because order
            // is not checked.
            Assert.Equal(new[] { id, other }, (await controller.GetUserProjects(license)).Select(p => p.Id).OrderBy(i => i));
            Assert.Equal(new[] { id, other }, (await controller.GetProjectsSimplified(license)).Select(p => p.Id).OrderBy(i => i));

            var dashboard = await controller.GetProjectDashboard(id);
            Assert.Equal(license, dashboard.LicenseId);
            // A newly created project starts Activated, with its creator as its only project user.
            Assert.Equal(ProjectStatus.Activated, dashboard.Status);
            Assert.Equal(owner.Id, Assert.Single(dashboard.ProjectUsers).UserId);
            Assert.Equal(owner.Id, Assert.Single(await controller.GetProjectUsers(id)).UserId);
            Assert.Equal(owner.UserName, (await controller.GetUser(owner.Id)).UserName);

            // The same project is found by three routes: its remote URL, the local project's
            // source URL and the local source control project itself.
            Assert.Equal(id, (await controller.GetProjectByRemoteUrlAsync(remote)).Id);
            Assert.Equal(id, (await controller.GetProjectBySourceUrlAsync(local.SourceUrl)).Id);
            Assert.Equal(id, (await controller.GetProjectBySourceControlAsync(local)).Id);

            // With another project's dashboard loaded, the open project gets its id from its
            // remote and its dashboard, license and properties are looked up.
            await controller.LookupProject(other);
            await controller.SetProjectInfoAsync(local);
            // The id found through the remote is written back onto the unbound local project.
            Assert.Equal(id, local.ContentCentralId);
            Assert.Equal(id, controller.MadCloudModel.ProjectDashboard.Id);
            Assert.Equal(license, controller.MadCloudModel.License.Id);
            Assert.NotNull(controller.MadCloudModel.SelectedProjectInfoCollection);

            // Once the model holds the local project, RefreshProjectInfoAsync replaces the other
            // project's dashboard with the bound one's.
            controller.MadCloudModel.Project = local;
            await controller.LookupProject(other);
            await controller.RefreshProjectInfoAsync();
            Assert.Equal(id, controller.MadCloudModel.ProjectDashboard.Id);

            // The head commit id of the local repository; it was pushed to the cloud project, so
            // GetCommitAsync finds it there.
            var head = ((IDistributedProvider)local.SourceControlProvider).LastCommitId(null);
            Assert.NotNull(await controller.GetCommitAsync(id, head));
            Assert.NotEmpty(await controller.GetBinaryDataAsync($"{mCloud.ApiUrl}/api/projects/{id}"));
            using (var stream = await Client.GetStreamAsync($"{mCloud.ApiUrl}/api/projects/{id}"))
            {
                // The reply for a project URL opens as a JSON object.
                Assert.Equal('{', stream.ReadByte());
            }

            // An unknown project id finds nothing and clears what the last lookup loaded.
            await controller.LookupProject(999999);
            Assert.Null(controller.MadCloudModel.ProjectDashboard);
            Assert.Null(controller.MadCloudModel.SelectedProjectInfoCollection);
            // An unknown id yields a null dashboard rather than an exception.
            Assert.Null(await controller.GetProjectDashboard(999999));

            // With no dashboard loaded, the bound project's is looked up.
            await controller.SetProjectInfoAsync(local);
            Assert.Equal(id, controller.MadCloudModel.ProjectDashboard.Id);
            Assert.Null(await controller.GetCommitAsync(id, new string('0', 40)));
        }

        [Fact]
        public async Task PushAndPullAreAllowedOnAProjectOfAnActiveLicense()
        {
            var controller = SignInNewUser(out var user);
            var id = (await Client.CreateProject("Allowed", null, user.LicenseId)).Id;
            await OpenLocalProjectAsync(id);
            // The license is made active only after the local project is open; the permission
            // checks read the server's state when they are called.
            mCloud.Server.SetLicenseStatus(user.LicenseId, (int)LicenseActivationType.Active);

            // No permission rules are set on the server, and with an active license the user who
            // created the project may both push and pull.
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPushToRemote(null, id));
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPullFromRemote(null, id));
        }

        [Fact]
        public async Task PermissionsComeFromTheLicenseOrTheProjectWhileTheLicenseIsActive()
        {
            var controller = SignInNewUser(out var user);
            var id = (await Client.CreateProject("Rules", null, user.LicenseId)).Id;
            await OpenLocalProjectAsync(id);

            // Unpaid: the project's license is not among the active ones.
            Assert.Equal(CloudPermissionStatus.Expired, controller.CanPullFromRemote(null, id));

            mCloud.Server.SetLicenseStatus(user.LicenseId, (int)LicenseActivationType.Active);
            // License permissions set with no categories make push Forbidden, so an empty rule set
            // refuses rather than falls back to the default.
            mCloud.Server.SetLicensePermissions(user.UserName, user.LicenseId);
            Assert.Equal(CloudPermissionStatus.Forbidden, controller.CanPushToRemote(null, id));

            // Project permissions listing only ProjectPush allow push and leave pull Forbidden, so
            // the project's list governs each direction on its own.
            mCloud.Server.SetProjectPermissions(user.UserName, id, "ProjectPush");
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPushToRemote(null, id));
            Assert.Equal(CloudPermissionStatus.Forbidden, controller.CanPullFromRemote(null, id));
        }

        [Fact]
        public async Task PushIsRefusedOnCompletedOrArchivedProjectsAndToUsersNotAssigned()
        {
            var controller = SignInNewUser(out var user);
            var id = (await Client.CreateProject("Status", null, user.LicenseId)).Id;
            await OpenLocalProjectAsync(id);
            mCloud.Server.SetLicenseStatus(user.LicenseId, (int)LicenseActivationType.Active);

            mCloud.Server.SetProjectStatus(id, (int)ProjectStatus.Completed);
            // A Completed project refuses push but still allows pull.
            Assert.Equal(CloudPermissionStatus.ProjectComplete, controller.CanPushToRemote(null, id));
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPullFromRemote(null, id));
            mCloud.Server.SetProjectStatus(id, (int)ProjectStatus.Archived);
            Assert.Equal(CloudPermissionStatus.ProjectArchived, controller.CanPushToRemote(null, id));

            // Another user, not assigned to the project.
            mCloud.Server.SetProjectStatus(id, (int)ProjectStatus.Activated);
            // Rebinds the controller, and with it the Client property, to a new container signed
            // in as bob, who was never added to the project.
            controller = mCloud.SignIn("bob");
            await OpenLocalProjectAsync(id);
            Assert.Equal(CloudPermissionStatus.UserNotAssignedToProject, controller.CanPullFromRemote(null, id));
        }

        [Fact]
        public async Task PushNeedsRoomForTheLocalProjectBeyondWhatItAlreadyStores()
        {
            var controller = SignInNewUser(out var user);
            var license = user.LicenseId;
            var id = (await Client.CreateProject("Room", null, license)).Id;
            // A second project on the license makes the used space exceed this project's size, so
            // the subtraction below matters.
            await Client.CreateProject("Neighbour", null, license);
            var local = await OpenLocalProjectAsync(id);
            mCloud.Server.SetLicenseStatus(license, (int)LicenseActivationType.Active);
            var used = (await controller.GetStorageInfoForLicense(license)).UsedStorageSpace;
            // Room is the license's use if the local project replaced the stored copy. With 900
            // used (this project 300, neighbour 600) and a 400-byte local project, room is 900 -
            // 300 + 400 = 1000: a limit of 1000 allows the push and 999 refuses it.
            var room = used - (await controller.GetStorageInfoForProject(license, id)).Size + local.GetProjectSize();

            mCloud.Server.SetMaxStorage(license, room);
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPushToRemote(null, id));
            mCloud.Server.SetMaxStorage(license, room - 1);
            Assert.Equal(CloudPermissionStatus.InsufficientCentralStorage, controller.CanPushToRemote(null, id));
            // Pull is not limited by storage.
            Assert.Equal(CloudPermissionStatus.Allowed, controller.CanPullFromRemote(null, id));
        }

        /// <summary>
        /// A new host signed in as a new user of the stand-in, with a license of its own.
        /// </summary>
        private MadCloudController SignInNewUser(out CloudUser user)
        {
            // The name is "u" plus eight hex characters of a new GUID; the password matches the
            // one SignIn always uses.
            user = mCloud.Server.AddUser("u" + Guid.NewGuid().ToString("N").Substring(0, 8), "secret");
            return mCloud.SignIn(user.UserName);
        }

        /// <summary>
        /// Opens a local project folder: a .flprj, with the cloud project's id when bound; when
        /// pushed, a git repository whose central remote is the cloud project's, pushed there.
        /// </summary>
        private async Task<SourceControlProject> OpenLocalProjectAsync(int projectId, bool bound = true, bool pushed = false)
        {
            var folder = mCloud.NewFolder("local");
            var file = Path.Combine(folder, "Project.flprj");
            // The id attribute is written only when bound; the Git provider type is always set.
            File.WriteAllText(file, $"<CatapultProject {(bound ? $"ContentCentralId=\"{projectId}\" " : "")}SourceControlProviderType=\"Git\" />");
            if (pushed)
            {
                Git(folder, "init", "--initial-branch=master");
                Git(folder, "add", ".");
                // Name and email are passed per command because the fixture points HOME at its own
                // fresh folder, where no global git identity exists.
                Git(folder, "-c", "user.name=t", "-c", "user.email=t@localhost", "commit", "-m", "start");
                // The remote URL comes from the server's git project for this cloud project.
                Git(folder, "remote", "add", MadCloudConstants.TorbeTraCentralRemoteName, (await Client.GetGitProject(projectId)).HttpUrlToRepo);
                Git(folder, "push", MadCloudConstants.TorbeTraCentralRemoteName, "master");
            }

            return Application.Shared.PrimaryMdiEditor.OpenProject(new Url(file));
        }

        private static void Git(string folder, params string[] args)
        {
            // The arguments are joined into one command line with spaces, so none of them may
            // contain a space.
            var info = new ProcessStartInfo("git", string.Join(" ", args)) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(info))
            {
                // Standard error is read to the end before WaitForExit, so a full pipe cannot
                // block the process. A non-zero exit fails the test with that error text.
                var error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                Assert.True(process.ExitCode == 0, error);
            }
        }
    }
}
