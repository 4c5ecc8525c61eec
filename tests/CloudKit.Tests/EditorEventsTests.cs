/*
 * Checks how the container wired by the fixture joins the console controller, the GUI controller
 * and the service provider on one model and one client, and how editor events drive the GUI
 * controller's model. The first test compares instances resolved from one container. It then logs
 * out and back in through the console controller and waits for the GUI controller's permission map
 * to refill. The second opens, touches and closes a project through the process-wide application
 * editor and watches the shared model. Both poll with WaitFor because some model changes land
 * after the triggering call returns.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Provider;
using TELTATRO.CoreKit;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// The editor's events on MadCloudGuiController and the registry's wiring.
    /// </summary>
    public class EditorEventsTests : IClassFixture<CloudFixture>
    {
        /// <summary>
        /// Shared by every test of the class.
        /// </summary>
        private readonly CloudFixture mCloud;

        public EditorEventsTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public async Task RegistryJoinsBothProvidersOnOneModelAndClient()
        {
            // SignIn returns the "Console" controller of a newly wired container, which also
            // becomes mCloud.Container.
            var console = mCloud.SignIn("alice");
            var container = mCloud.Container;
            // Resolved by the default, unnamed registration and cast with "as", so a wrong type
            // fails the NotNull check below rather than throwing here.
            var gui = container.GetInstance<IMadCloudProvider>() as MadCloudGuiController;
            var service = (MadCloudServiceProvider)container.GetInstance<IMadCloudServiceProvider>();

            Assert.NotNull(gui);
            Assert.IsType<MadCloudConsoleController>(console);
            Assert.Same(console.MadCloudModel, gui.MadCloudModel);
            Assert.Same(gui.MadCloudModel, service.MadCloudModel);
            Assert.Same(gui, service.MadCloudController);
            // Two resolutions give one instance, so the client is a single object per container,
            // which both controllers share.
            Assert.Same(container.GetInstance<IMadCloudClient>(), container.GetInstance<IMadCloudClient>());

            // A sign-in through the shared client reaches the GUI controller through UserChanged.
            await console.LogoutAsync();
            // The map is already empty when LogoutAsync completes, so this check needs no wait.
            Assert.Empty(gui.PermissionsMap);
            await console.LoginAsync("alice", "secret");
            // Refilling after login is polled, since it does not complete within LoginAsync.
            await WaitFor(() => gui.PermissionsMap.Count > 0);
            Assert.Contains(gui.PermissionsMap.Values, category => category.Name == "ProjectPush");
        }

        [Fact]
        public async Task OpeningAProjectFileLooksItUpAndClosingClearsIt()
        {
            mCloud.SignIn("alice");
            var client = mCloud.Container.GetInstance<IMadCloudClient>();
            var project = await client.CreateProject("Events", "", mCloud.Alice.LicenseId);
            var gui = (MadCloudGuiController)mCloud.Container.GetInstance<IMadCloudProvider>();
            var model = gui.MadCloudModel;
            var folder = mCloud.NewFolder("events");
            var projectFile = Path.Combine(folder, "Events.flprj");
            // The project file carries only the cloud project's id, and that id is what the
            // dashboard lookup below is expected to match.
            File.WriteAllText(projectFile, $"<CatapultProject ContentCentralId=\"{project.Id}\" />");
            // The editor is process-wide, so tests that use it rely on the assembly setting in the
            // fixture file that turns off parallel runs.
            var editor = Application.Shared.PrimaryMdiEditor;

            editor.OpenProject(new Url(projectFile));
            await WaitFor(() => model.ProjectDashboard != null);
            Assert.Same(editor.GetCurrentProject(), model.Project);
            Assert.Equal(project.Id, model.ProjectDashboard.Id);
            Assert.Equal(project.Id, gui.ProjectId);

            // Other files leave the model alone.
            var dashboard = model.ProjectDashboard;
            editor.RaiseFileOpened(new Url(Path.Combine(folder, "Topic.htm")));
            await Task.Delay(200);
            // There is no event to wait for here, so a fixed 200 ms pause is followed by a check
            // that the dashboard object is still the same instance.
            Assert.Same(dashboard, model.ProjectDashboard);

            editor.CloseProject();
            // Closing clears the project, dashboard and project info at once, without polling.
            Assert.Null(model.Project);
            Assert.Null(model.ProjectDashboard);
            Assert.Null(model.SelectedProjectInfoCollection);
        }

        /// <summary>
        /// Polls up to 100 times, 100 ms apart, for about 10 seconds, then asserts once more so a
        /// timeout fails the test. A condition that is already true returns without any delay.
        /// </summary>
        private static async Task WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(100);
            }

            Assert.True(condition());
        }
    }
}
