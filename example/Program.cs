// The example host: does the editor's part and no more. It wires the kit as the editor does, signs
// in through the "Console" provider and prints the user, the licenses and the projects; with
// "publish <folder> <projectId>" it drives CentralFileTransporter over the folder's files as the
// publisher does.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StructureMap;
using TELTATRO.AppKit;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit;
using TELTATRO.CoreKit;
using TELTATRO.PublishingKit;

namespace TELTATRO.Example
{
    public static class Program
    {
        /// <summary>
        /// Exit codes: 2 when fewer than three arguments are given, 1 when sign-in or publishing
        /// fails, 0 when all succeeds.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: Example.exe <api address> <user> <password> [publish <folder> <projectId>]");
                return 2;
            }

            // Wire has to run first, because it fills the shared Registry, Application and
            // TorbeTraContainer that the rest of the run resolves through.
            var container = Wire(args[0], Console.In, Console.Out);
            var controller = (MadCloudController)container.GetInstance<IMadCloudProvider>("Console");
            // The publish branch needs all six arguments and the literal "publish". With "publish"
            // and fewer than six arguments, the run falls through to a plain sign-in.
            if (args.Length >= 6 && args[3] == "publish")
            {
                // The project id is parsed here in Main, before PublishAsync starts, so a
                // non-numeric id throws outside that method's try. .Result blocks until the task
                // ends.
                return PublishAsync(args[0], args[1], args[2], args[4], int.Parse(args[5]), Console.Out).Result;
            }

            return SignInAsync(controller, args[0], args[1], args[2], Console.Out).Result;
        }

        /// <summary>
        /// Sets the host's shared objects and builds the container as the editor does: the kit's
        /// registry plus the host's own registrations.
        /// </summary>
        public static IContainer Wire(string apiUrl, TextReader input, TextWriter output)
        {
            AppKit.Registry.Shared = new AppKit.Registry("Software/TorbeTra/Example");
            Application.Shared = new Application { Company = "TorbeTra Software", RegistryRoot = "Example", PrimaryMdiEditor = new Editor() };
            var container = new Container(c =>
            {
                // The kit's registry comes first. The dialog service registered after it becomes
                // StructureMap's default IDialogService, because the last Use wins.
                c.AddRegistry<DependencyInjectionRegistry>();
                // One ConsoleDialogService instance is registered, holding the API address and the
                // reader and writer passed to Wire.
                c.For<IDialogService>().Use(new ConsoleDialogService(apiUrl, input, output));
            });
            // PublishAsync resolves its controller through this shared wrapper, so it depends on
            // Wire having run before it.
            TorbeTraContainer.Shared = new TorbeTraContainer(container);
            return container;
        }

        public static async Task<int> SignInAsync(MadCloudController controller, string apiUrl, string user, string password, TextWriter output)
        {
            try
            {
                // If Initialize throws, its message is printed and the method returns 1 before any
                // sign-in is tried.
                controller.Initialize(apiUrl);
            }
            catch (Exception e)
            {
                output.WriteLine($"Sign-in failed: {e.Message}");
                return 1;
            }

            // A stored session of another user is signed out, so the run acts as the named user.
            if (controller.IsLoggedIn && controller.GetCurrentUserModel().UserName != user)
            {
                await controller.LogoutAsync();
            }

            // This is reached with no session, either because none was stored or because another
            // user's session was just signed out. Only then are the given credentials sent.
            if (!controller.IsLoggedIn)
            {
                var login = await controller.LoginAsync(user, password);
                // Item1 is the success flag and Item2 the message printed on failure.
                if (!login.Item1)
                {
                    output.WriteLine($"Sign-in failed: {login.Item2}");
                    return 1;
                }
            }

            var model = controller.GetCurrentUserModel();
            output.WriteLine($"User: {model.UserName} ({model.Email}) id {model.Id}");
            // Licenses are fetched once. The projects are then fetched with one awaited request
            // per license, one license after another.
            foreach (var license in await controller.GetAllUserLicenses())
            {
                output.WriteLine($"License {license.Id} {license.KeyLabel}: {license.LicenseActivationStatus}");
                foreach (var project in await controller.GetUserProjects(license.Id))
                {
                    output.WriteLine($"  Project {project.Id} {project.Name}");
                }
            }

            return 0;
        }

        /// <summary>
        /// Publishes the folder's files for the cloud project: initialize, begin send, preprocess,
        /// upload each file, close, clean up.
        /// </summary>
        public static async Task<int> PublishAsync(string apiUrl, string user, string password, string folder, int projectId, TextWriter output)
        {
            // The folder is checked before any network call. This early return comes before the
            // try, so no cleanup runs for it.
            if (!Directory.Exists(folder))
            {
                output.WriteLine($"Publish failed: no folder {folder}");
                return 1;
            }

            // Path.GetFullPath resolves a relative folder against the current directory.
            var top = new Url(Path.GetFullPath(folder)).ToFolder();
            // Every file in the folder and all of its subfolders is collected, with no filter.
            var files = Directory.GetFiles(top.ToFileSystemPath(), "*", SearchOption.AllDirectories).Select(f => new Url(f));
            // The output folder is the given folder itself, so its files are sent exactly as they
            // are. Project.flprj and Web.fltar are addressed inside that folder.
            var target = new CatapultTargetFile
            {
                Project = new CatapultProject { ContentCentralId = projectId, SourceUrl = top.AddFile("Project.flprj") },
                Name = "Web",
                Type = "HTML5",
                IsWebHelpBased = true,
                TargetOutputFolder = top.ToFileSystemPath(),
                SourceUrl = top.AddFile("Web.fltar"),
                TopFolder = top
            };
            var publisher = new Publisher { Target = target, CentralApiUrl = apiUrl, Files = new UrlList(files) };
            var transporter = new CentralFileTransporter { Publisher = publisher, SourceFolder = top };
            try
            {
                // As in SignInAsync: a stored session of another user is signed out first.
                var controller = (MadCloudController)TorbeTraContainer.Shared.Resolve<IMadCloudProvider>("Console");
                // Initialize runs inside the try, so a failure here is reported as "Publish
                // failed" and cleanup still runs.
                controller.Initialize(apiUrl);
                if (controller.IsLoggedIn && controller.GetCurrentUserModel().UserName != user)
                {
                    await controller.LogoutAsync();
                }

                await transporter.InitializeAsync(user, password);
                await transporter.BeginSendAsync();
                transporter.PreprocessFiles(publisher.Files, null);
                // This is read after PreprocessFiles, so the maximum counts the file list as
                // preprocessing left it.
                publisher.ExecContext.ProgressMaximum = publisher.Files.Count;
                // ToList takes a snapshot, so the loop walks a fixed copy of the list.
                foreach (var file in publisher.Files.ToList())
                {
                    // Each blob is named by the file's path relative to the top folder, placed
                    // under TargetFolder. This keeps the folder layout, so a file in a subfolder
                    // keeps that subfolder in its blob name.
                    var blob = transporter.TargetFolder.AddFile(file.ToRelative(top).ToString());
                    // A null error means the file was uploaded.
                    var error = await transporter.UploadFileAsync(file, blob);
                    if (error != null)
                    {
                        // The first failed file stops the publish. The transporter is told why,
                        // the remaining files are not sent and CloseAsync is skipped.
                        await transporter.OnSendStoppedAsync(error);
                        output.WriteLine($"Publish stopped: {error.Message}");
                        return 1;
                    }

                    // Progress counts only the files that uploaded successfully.
                    publisher.ExecContext.ProgressValue++;
                    output.WriteLine($"Uploaded {blob}");
                }

                await transporter.CloseAsync();
                return 0;
            }
            catch (Exception e)
            {
                output.WriteLine($"Publish failed: {e.Message}");
                return 1;
            }
            finally
            {
                // Cleanup runs after success, after a stopped upload and after an exception alike.
                await transporter.CleanupAsync();
            }
        }
    }
}
