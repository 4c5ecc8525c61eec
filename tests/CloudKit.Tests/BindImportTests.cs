/*
 * Exercises the cloud controller's binding, import and clone paths against real `git` processes
 * and temporary project folders from the shared fixture. Each test signs a user in, builds
 * projects with OpenProject or BindNewAsync, and then checks the result from both sides: the
 * cloud, through the controller's queries, and the local repository, through the editor's
 * GitProvider or a fresh one. Local repositories are set up by running the command-line tools
 * directly through Run, so the tests do not depend on the provider they are checking.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CoreKit;
using TELTATRO.LicensingKit;
using TELTATRO.SourceSafeKit;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Binding a local project, importing and cloning a cloud project, reading the cloud project
    /// file, through git and the stand-in's repositories.
    /// </summary>
    public class BindImportTests : IClassFixture<CloudFixture>
    {
        private const string Central = MadCloudConstants.TorbeTraCentralRemoteName;
        private readonly CloudFixture mCloud;

        public BindImportTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        private static Editor Editor => Application.Shared.PrimaryMdiEditor;

        /// <summary>
        /// The editor's provider is cast to GitProvider so the tests can read its remotes, HEAD,
        /// user and key file.
        /// </summary>
        private static GitProvider EditorGit => (GitProvider)Editor.SourceControlProvider;

        [Fact]
        public async Task BindNewProjectPushesTheInitialOrTheLocalCommits()
        {
            var controller = mCloud.SignIn("alice");
            // With no project, binding reports WasBound as null rather than false.
            Assert.Null(controller.BindProject(null, null, new Models.BindProjectModel { BindType = BindProjectType.CreateNewProject }).WasBound);

            var project = OpenProject("bind");
            var model = await controller.GetBindProjectModelAsync(project);
            Assert.Equal(BindProjectType.CreateNewProject, model.BindType);
            Assert.True(controller.BindProject(null, project, model).WasBound);

            var id = project.ContentCentralId.Value;
            Assert.Equal(id, new SourceControlProject(project.SourceUrl).ContentCentralId);
            // The central remote must point to the cloud repository named after the new project
            // id, e.g. id 7 gives a URL ending in "/repos/7.git".
            Assert.EndsWith($"/repos/{id}.git", EditorGit.Remotes[Central].ToString());
            Assert.Equal("alice", EditorGit.User);
            // A non-null commit means the local HEAD reached the cloud repository.
            Assert.NotNull(await controller.GetCommitAsync(id, EditorGit.LastCommitId(null)));

            // A local repository keeps its history: its commits are pushed as they are.
            var local = OpenProject("local", git: true);
            // Arguments are joined with spaces and not quoted, so each one passed here must be
            // free of spaces.
            Run(local.BaseUrl.ToFileSystemPath(), "git", "add", "-A");
            Run(local.BaseUrl.ToFileSystemPath(), "git", "-c", "user.name=Local", "-c", "user.email=local@localhost", "commit", "-q", "-m", "Local");
            // HEAD is read before binding. The repository has a single commit, so HEAD is also its
            // root commit.
            var head = EditorGit.LastCommitId(null);
            model = await controller.GetBindProjectModelAsync(local);
            Assert.Equal(head, model.FirstCommitId);
            Assert.True(controller.BindProject(null, local, model).WasBound);
            Assert.NotNull(await controller.GetCommitAsync(local.ContentCentralId.Value, head));
            // HEAD is unchanged after binding, so no extra commit was made on top of the local
            // one.
            Assert.Equal(head, EditorGit.LastCommitId(null));
        }

        [Fact]
        public async Task SshBindUploadsTheKeyAndAFailedBindDeletesItsProject()
        {
            var controller = mCloud.SignIn("alice");
            Registry.Shared.SetString("SourceControl/CentralBindOption", "ssh");
            var project = OpenProject("ssh");
            Assert.True(controller.BindProject(null, project, await controller.GetBindProjectModelAsync(project)).WasBound);

            // A string's hash is the same within one process, so this builds the key pair from the
            // same name each time in this test run.
            var keys = new RsaKeyProvider("alice".GetHashCode().ToString());
            Assert.StartsWith("ssh-rsa ", keys.PublicKey);
            // The uploaded public key is stored under this machine's fingerprint, which is its
            // machine name.
            Assert.Equal(keys.PublicKey, mCloud.Alice.SshKeys[LicenseController.MachineFingerprint]);
            Assert.Equal(keys.PrivateKeyPath, EditorGit.PrivateKeyFile);
            Assert.NotNull(await controller.GetCommitAsync(project.ContentCentralId.Value, EditorGit.LastCommitId(null)));

            // git will not stage files under a linked folder: the new cloud project is deleted again.
            var broken = OpenProject("linked");
            // Creates a symbolic link named Link inside the new project that points at the first
            // project's Content folder.
            Run(broken.BaseUrl.ToFileSystemPath(), "ln", "-s", project.BaseUrl.AddFolder("Content").ToFileSystemPath(), "Link");
            var model = await controller.GetBindProjectModelAsync(broken);
            model.ProjectName = "linked";
            var status = controller.BindProject(null, broken, model);

            // NotEqual(true) accepts both false and null.
            Assert.NotEqual(true, status.WasBound);
            // Exactly one error is reported, and it must be the stage failure.
            Assert.Equal(BindProjectErrorCodes.LocalStageFilesFailed, Assert.IsType<CloudControllerBindException>(Assert.Single(status.Errors)).ErrorCode);
            // Both the local project's id and the cloud project named "linked" must be gone after
            // the failed bind.
            Assert.Null(broken.ContentCentralId);
            Assert.DoesNotContain(await controller.GetProjectsSimplified(mCloud.Alice.LicenseId), p => p.Name == "linked");
        }

        [Fact]
        public async Task BindToExistingProjectClonesOrRestoresTheCentralRemote()
        {
            var controller = mCloud.SignIn("alice");
            var id = (await BindNewAsync(controller, "origin")).ContentCentralId.Value;
            var url = EditorGit.Remotes[Central].ToString();
            var head = EditorGit.LastCommitId(null);

            // Without a local repository the cloud one is cloned under the project's own files.
            var plain = OpenProject("plain");
            // OpenProject gives "plain" no repository, so this takes the clone path.
            Assert.True(controller.BindProject(null, plain, await SelectAsync(controller, plain, id)).WasBound);
            Assert.Equal(id, plain.ContentCentralId);
            // After cloning, the only remote is the central one.
            Assert.Equal(new[] { Central }, EditorGit.Remotes.Keys);
            Assert.Equal(head, EditorGit.LastCommitId(null));
            // The topic was written with this project's own name, not "origin". Finding "plain"
            // shows the local files were kept while the repository took the cloud's history.
            Assert.Contains("plain", File.ReadAllText(plain.BaseUrl.AddFolder("Content").AddFile("Topic.htm").ToFileSystemPath()));

            // A local repository whose central remote points elsewhere gets the cloud's again.
            var local = OpenProject("local", git: true);
            Assert.True(controller.BindProject(null, local, await SelectAsync(controller, local, id)).WasBound);
            Assert.Equal(id, local.ContentCentralId);
            Assert.Equal(url, EditorGit.Remotes[Central].ToString());
        }

        [Fact]
        public async Task BindRepoToProjectPushesLocalCommits()
        {
            var controller = mCloud.SignIn("alice");
            var project = await BindNewAsync(controller, "repo");
            File.WriteAllText(project.BaseUrl.AddFile("New.htm").ToFileSystemPath(), "new");
            Run(project.BaseUrl.ToFileSystemPath(), "git", "add", "New.htm");
            Run(project.BaseUrl.ToFileSystemPath(), "git", "commit", "-q", "-m", "Second");

            await controller.BindRepoToProjectAsync(Editor, project);

            // The editor's idle-event counter must be back to zero once binding finishes.
            Assert.Equal(0, Editor.DisableIdleEvents);
            // The second, local-only commit must now exist in the cloud repository.
            Assert.NotNull(await controller.GetCommitAsync(project.ContentCentralId.Value, EditorGit.LastCommitId(null)));
        }

        [Fact]
        public async Task GitCredentialsGoToHttpRemotesAndThePasswordSafe()
        {
            var controller = mCloud.SignIn("alice");
            var project = await BindNewAsync(controller, "auth");
            var id = project.ContentCentralId.Value;
            var url = EditorGit.Remotes[Central].ToString();
            // A separate provider on the same folder starts with no user or key, and it leaves the
            // editor's provider untouched.
            var git = new GitProvider(null) { WorkingFolder = project.BaseUrl };

            git.RemoveRemote(Central);
            git.AddRemote("ssh://git@127.0.0.1/auth.git", Central);
            // An ssh remote gets no user and password, so supplying credentials reports false.
            Assert.False(await controller.TrySupplyGitCredentialAsync(git, id));
            git.RemoveRemote(Central);
            git.AddRemote("http://127.0.0.1:1/auth.git", Central);
            // Any http remote is accepted. Port 1 is never contacted because nothing is fetched
            // here.
            Assert.True(await controller.TrySupplyGitCredentialAsync(git, id));
            Assert.Equal("alice", git.User);

            // SaveAuthentication stores the user's token for the cloud repository afresh.
            var folder = project.BaseUrl.NormalizedPlainPath;
            // The safe file name is the hash of the normalized project path. The old entry is
            // removed first, so any credential found afterwards must come from SaveAuthentication.
            var safe = new PasswordSafe(folder.GetHashCode().ToString());
            safe.Load();
            safe.RemoveCredential(url, folder);
            safe.Save();
            await controller.LookupProject(id);
            controller.SaveAuthentication(project.BaseUrl);
            safe.Load();
            safe.LookupCredential(url, folder, out var user, out var password);
            Assert.Equal("alice", user);
            // The stored password equals the one the controller supplied to the http provider
            // above.
            Assert.Equal(git.Password, password);

            // Over SSH with no user loaded, SaveAuthentication loads it and uploads a new key.
            var keys = new RsaKeyProvider("alice".GetHashCode().ToString());
            var before = keys.PublicKey;
            git.RemoveRemote(Central);
            git.AddRemote("ssh://git@127.0.0.1/auth.git", Central);
            controller.MadCloudModel.Project = project;
            // Clearing the model's user forces SaveAuthentication to load it again.
            controller.MadCloudModel.User = null;
            controller.SaveAuthentication(project.BaseUrl);
            // A changed public key means a new pair was generated, and the next assertion checks
            // that it was uploaded.
            Assert.NotEqual(before, keys.PublicKey);
            Assert.Equal(keys.PublicKey, mCloud.Alice.SshKeys[LicenseController.MachineFingerprint]);
        }

        [Fact]
        public async Task ImportProjectClonesWithTheCentralRemote()
        {
            var controller = mCloud.SignIn("alice");
            var source = await BindNewAsync(controller, "import");
            var destination = mCloud.NewFolder("imported");

            // Select gives a model holding only the project id, which is all the import needs
            // here.
            Assert.True(await controller.ImportProject(null, Select(source.ContentCentralId.Value), new Url(destination)));

            // Every file of the bound project must appear with the same relative path and content
            // in the destination.
            foreach (var file in source.GetFilesForRepo())
            {
                var copy = new Url(destination).AddFile(file.ToRelative(source.BaseUrl).ToString());
                Assert.Equal(File.ReadAllText(file.ToFileSystemPath()), File.ReadAllText(copy.ToFileSystemPath()));
            }

            Assert.Equal(new[] { Central }, new GitProvider(null) { WorkingFolder = new Url(destination) }.Remotes.Keys);
        }

        [Fact]
        public async Task CloneProjectRefusesAProjectOfAnotherLicense()
        {
            mCloud.SignIn("bob");
            // Creates a project under the second user's licence through the client, without
            // binding anything.
            var bobs = (await mCloud.Container.GetInstance<IMadCloudClient>().CreateProject("bobs", "", mCloud.Bob.LicenseId)).Id;
            var controller = mCloud.SignIn("alice");
            var first = (await BindNewAsync(controller, "first")).ContentCentralId.Value;
            var second = (await BindNewAsync(controller, "second")).ContentCentralId.Value;
            // A key pair of its own, separate from the per-user pairs the controller makes.
            var keys = new RsaKeyProvider("clone");

            var cloned = mCloud.NewFolder("cloned");
            Assert.True(await controller.CloneProject(null, Select(first), new Url(cloned), "alice", "secret", first));
            Assert.Contains("first", File.ReadAllText(Path.Combine(cloned, "Content", "Topic.htm")));
            var keyed = mCloud.NewFolder("keyed");
            // Here the key pair is used instead of a user and password.
            Assert.True(await controller.CloneProject(null, Select(second), new Url(keyed), keys.PrivateKeyPath, keys.PublicKeyPath, first));
            Assert.Contains("second", File.ReadAllText(Path.Combine(keyed, "Content", "Topic.htm")));

            var refused = mCloud.NewFolder("refused");
            Assert.False(await controller.CloneProject(null, Select(bobs), new Url(refused), "alice", "secret", first));
            Assert.False(await controller.CloneProject(null, Select(bobs), new Url(refused), keys.PrivateKeyPath, keys.PublicKeyPath, first));
            // Both refused clones must leave the destination folder empty.
            Assert.Empty(Directory.EnumerateFileSystemEntries(refused));
        }

        [Fact]
        public async Task ReadsTheCloudProjectFile()
        {
            var controller = mCloud.SignIn("alice");
            // The attributes are placed right after the element name, hence the leading space.
            // This gives <CatapultProject SourceControlProviderType="Git" DualBound="true">.
            var id = (await BindNewAsync(controller, "file", " SourceControlProviderType=\"Git\" DualBound=\"true\"")).ContentCentralId.Value;
            var empty = (await mCloud.Container.GetInstance<IMadCloudClient>().CreateProject("empty", "", mCloud.Alice.LicenseId)).Id;

            Assert.True(await controller.GetProjectIsDualBoundAsync(id));
            var cloud = await controller.GetSourceControlProjectAsync(id);
            Assert.Equal(id, cloud.ContentCentralId);
            Assert.Equal("Git", cloud.SourceControlProviderType);

            // A project created without binding has no project file, so it reads as not dual bound
            // and gives a null project.
            Assert.False(await controller.GetProjectIsDualBoundAsync(empty));
            Assert.Null(await controller.GetSourceControlProjectAsync(empty));
        }

        /// <summary>
        /// A project folder with a project file and a topic, opened in the editor; with git, a
        /// repository whose central remote points elsewhere.
        /// </summary>
        private SourceControlProject OpenProject(string name, string attributes = "", bool git = false)
        {
            var folder = mCloud.NewFolder(name);
            // Project files are written straight into the folder with the given attributes inside
            // the root element.
            File.WriteAllText(Path.Combine(folder, "Project.flprj"), $"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<CatapultProject{attributes}>\n</CatapultProject>\n");
            Directory.CreateDirectory(Path.Combine(folder, "Content"));
            // The topic holds the project's name, so later checks can tell which project a file
            // came from.
            File.WriteAllText(Path.Combine(folder, "Content", "Topic.htm"), $"<html><body>{name}</body></html>");
            if (git)
            {
                // The repository is left without commits. Only its central remote is set, to a URL
                // that leads nowhere.
                Run(folder, "git", "init", "-q");
                Run(folder, "git", "remote", "add", Central, "file:///nowhere.git");
            }

            // Opening through the editor makes this the project that the editor's source control
            // provider works on.
            return Editor.OpenProject(new Url(Path.Combine(folder, "Project.flprj")));
        }

        private async Task<SourceControlProject> BindNewAsync(MadCloudController controller, string name, string attributes = "")
        {
            var project = OpenProject(name, attributes);
            // Binds with the model exactly as the controller proposes it, which for an unbound
            // project is creating a new one.
            Assert.True(controller.BindProject(null, project, await controller.GetBindProjectModelAsync(project)).WasBound);
            return project;
        }

        private static async Task<Models.BindProjectModel> SelectAsync(MadCloudController controller, SourceControlProject project, int id)
        {
            var model = await controller.GetBindProjectModelAsync(project);
            // Single fails the test unless the user's projects list the id exactly once.
            model.SelectedProject = model.UserProjects.Single(p => p.Id == id);
            return model;
        }

        private static Models.ImportMadCloudModel Select(int id)
            => new Models.ImportMadCloudModel { SelectedProject = new ProjectSimplifiedWithTeamAndUserModel { Id = id } };

        private static void Run(string folder, string command, params string[] args)
        {
            // Standard output and error are not redirected, so the tool writes to the test
            // runner's console.
            using (var process = Process.Start(new ProcessStartInfo(command, string.Join(" ", args)) { WorkingDirectory = folder, UseShellExecute = false }))
            {
                process.WaitForExit();
                // Any nonzero exit fails the test at once.
                Assert.Equal(0, process.ExitCode);
            }
        }
    }
}
