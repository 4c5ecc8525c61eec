/*
 * Drives CentralFileTransporter through a publish by hand: InitializeAsync with credentials,
 * BeginSendAsync, UploadFileAsync per file, then CloseAsync and CleanupAsync or
 * OnSendStoppedAsync. This runs against the fixture's server, and the uploaded blobs are read back
 * from the local development storage emulator. The build id comes from the transporter's
 * TargetFolder, and the blob container name from the server's model of that build. UploadFileAsync
 * returns an exception, or null on success, so tests assert on its return value. The tests set the
 * publisher's ExecContext progress fields themselves.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;
using TELTATRO.Example;
using TELTATRO.PublishingKit;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Publishing build output to the blob emulator through CentralFileTransporter, with
    /// progress, online cancel and abort, retries and completion.
    /// </summary>
    public class PublishTests : IClassFixture<CloudFixture>
    {
        /// <summary>
        /// Shared by every test of the class; each test makes its own project and builds.
        /// </summary>
        private readonly CloudFixture mCloud;

        public PublishTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public async Task PublishUploadsEachFileWithItsContentTypeAndReportsSuccess()
        {
            var folder = Output("Default.htm", "css/styles.css", "logo.png");
            // The metadata file lives outside the output folder and is paired with a staged path,
            // Data/Publish.json, inside it.
            var metadata = Path.Combine(mCloud.NewFolder("project"), "Publish.json");
            File.WriteAllText(metadata, "{}");
            var transporter = NewTransporter(folder, await NewProjectAsync());
            var staged = new Url(folder).AddFile("Data/Publish.json");
            ((CatapultTargetFile)transporter.Publisher.Target).PublishMetadataFiles.Add(Tuple.Create<IUrl, IUrl>(new Url(metadata), staged));
            var publisher = transporter.Publisher;

            await transporter.InitializeAsync("alice", "secret");
            await transporter.BeginSendAsync();
            // The four blobs checked below show that the files uploaded include the staged
            // metadata file besides the three outputs.
            transporter.PreprocessFiles(publisher.Files, null);
            publisher.ExecContext.ProgressMaximum = publisher.Files.Count;
            foreach (var file in publisher.Files.ToList())
            {
                // Each target path is the build's folder plus the file's path relative to the
                // output folder, for example css/styles.css. A null return means the upload
                // succeeded.
                Assert.Null(await transporter.UploadFileAsync(file, transporter.TargetFolder.AddFile(file.ToRelative(new Url(folder)).ToString())));
                publisher.ExecContext.ProgressValue++;
            }

            await transporter.CloseAsync();
            await transporter.CleanupAsync();

            var id = BuildId(transporter);
            // The flat listing gives full names, each prefixed with the build id and keeping any
            // subfolder.
            var blobs = Blobs(id).ListBlobs(null, true).OfType<CloudBlockBlob>().ToDictionary(b => b.Name, b => b.Properties.ContentType);
            Assert.Equal("text/html", blobs[$"{id}/Default.htm"]);
            Assert.Equal("text/css", blobs[$"{id}/css/styles.css"]);
            Assert.Equal("image/png", blobs[$"{id}/logo.png"]);
            Assert.Equal("application/json", blobs[$"{id}/Data/Publish.json"]);
            Assert.Equal(4, blobs.Count);
            // Output wrote each file's own relative path as its content, so the blob should read
            // "logo.png".
            Assert.Equal("logo.png", await Blobs(id).GetBlockBlobReference($"{id}/logo.png").DownloadTextAsync());
            Assert.Equal("Success", (string)mCloud.Server.GetBuildModel(id)["Result"]);
            // Cleanup removes the staged Data folder from the output but leaves the original
            // metadata file in place.
            Assert.False(Directory.Exists(Path.Combine(folder, "Data")));
            Assert.True(File.Exists(metadata));
        }

        /// <summary>
        /// One wait of the progress loop for three sends: one canceled online, one aborted online,
        /// one stopped here. Each is one file of two into its upload.
        /// </summary>
        [Fact]
        public async Task ProgressLoopEndsTheSendOnOnlineCancelOrAbortOrLocalStop()
        {
            var projectId = await NewProjectAsync();
            // Three transporters on one project, each with a build of its own.
            var canceled = await BeginAsync(projectId);
            var aborted = await BeginAsync(projectId);
            var stopped = await BeginAsync(projectId);
            foreach (var transporter in new[] { canceled, aborted, stopped })
            {
                transporter.Publisher.ExecContext.ProgressMaximum = 2;
                // Each build is one file of two, so the progress reported for it should be 1 / 2 =
                // 0.5.
                transporter.Publisher.ExecContext.ProgressValue = 1;
            }

            mCloud.Server.CancelBuild(BuildId(canceled), "bob");
            mCloud.Server.AbortBuild(BuildId(aborted));
            stopped.Publisher.ExecContext.Abort = true;
            // Seven seconds covers the one progress-loop wait described in the summary above.
            await Task.Delay(TimeSpan.FromSeconds(7));

            var error = await UploadAsync(canceled);
            Assert.IsType<OperationCanceledException>(error);
            // An online cancel names the user who canceled.
            Assert.Contains("bob", error.Message);
            await canceled.OnSendStoppedAsync(error);
            Assert.Equal("Canceled", (string)mCloud.Server.GetBuildModel(BuildId(canceled))["Result"]);
            Assert.Equal(0.5, (double)mCloud.Server.GetBuildModel(BuildId(canceled))["Progress"]);

            error = await UploadAsync(aborted);
            Assert.IsType<OperationCanceledException>(error);
            await aborted.OnSendStoppedAsync(error);
            Assert.Equal("Aborted", (string)mCloud.Server.GetBuildModel(BuildId(aborted))["Result"]);

            error = await UploadAsync(stopped);
            Assert.IsType<ThreadUserAbortedException>(error);
            var build = mCloud.Server.GetBuildModel(BuildId(stopped));
            // A local stop leaves the server's build untouched, with no progress and no result,
            // until OnSendStoppedAsync marks it Aborted.
            Assert.Null(build["Progress"]);
            Assert.Null(build["Result"]);
            await stopped.OnSendStoppedAsync(error);
            Assert.Equal("Aborted", (string)mCloud.Server.GetBuildModel(BuildId(stopped))["Result"]);
            // The stopped send uploaded nothing, not even its one page.
            Assert.False(await Blobs(BuildId(stopped)).GetBlockBlobReference($"{BuildId(stopped)}/Default.htm").ExistsAsync());
        }

        /// <summary>
        /// A storage error (the container gone) is retried with a fresh token for the same build;
        /// any other error fails the publish at once.
        /// </summary>
        [Fact]
        public async Task UploadRetriesStorageErrorWithFreshTokenAndFailsOnOtherErrors()
        {
            var transporter = await BeginAsync(await NewProjectAsync());
            var id = BuildId(transporter);
            // Deleting the build's container makes the next upload fail with a storage error.
            await Blobs(id).DeleteAsync();

            Assert.Null(await UploadAsync(transporter));
            // After the retry, the build id is unchanged and the page exists in the container
            // again.
            Assert.Equal(id, BuildId(transporter));
            Assert.True(await Blobs(id).GetBlockBlobReference($"{id}/Default.htm").ExistsAsync());

            var missing = new Url(Path.Combine(transporter.SourceFolder.ToFileSystemPath(), "Gone.htm"));
            // A missing local file returns FileNotFoundException without a retry and marks the
            // build Failed.
            Assert.IsType<FileNotFoundException>(await transporter.UploadFileAsync(missing, transporter.TargetFolder.AddFile("Gone.htm")));
            Assert.Equal("Failed", (string)mCloud.Server.GetBuildModel(id)["Result"]);
        }

        /// <summary>
        /// The example host refuses an output folder that does not exist, and uploads nothing from
        /// the folder above it.
        /// </summary>
        [Fact]
        public async Task ExamplePublishRefusesMissingFolder()
        {
            var output = new StringWriter();
            // The missing path sits inside an existing folder with a page in it, so any upload
            // from that parent would print "Uploaded".
            var missing = Path.Combine(Output("Default.htm"), "site-typo");
            // Exit code 1 reports the refusal.
            Assert.Equal(1, await Program.PublishAsync(mCloud.ApiUrl, "alice", "secret", missing, await NewProjectAsync(), output));
            Assert.DoesNotContain("Uploaded", output.ToString());
        }

        private async Task<int> NewProjectAsync()
        {
            // Alice signs in only so the container's client can create the project; each
            // transporter signs in on its own through InitializeAsync.
            mCloud.SignIn("alice");
            var project = await mCloud.Container.GetInstance<IMadCloudClient>().CreateProject("Web", "", mCloud.Alice.LicenseId);
            return project.Id;
        }

        /// <summary>
        /// A transporter signed in and past BeginSendAsync for an output folder of one page.
        /// </summary>
        private async Task<CentralFileTransporter> BeginAsync(int projectId)
        {
            var transporter = NewTransporter(Output("Default.htm"), projectId);
            await transporter.InitializeAsync("alice", "secret");
            await transporter.BeginSendAsync();
            return transporter;
        }

        /// <summary>
        /// Uploads the one page that Output("Default.htm") created, under the same name in the
        /// build's folder.
        /// </summary>
        private static Task<Exception> UploadAsync(CentralFileTransporter transporter)
            => transporter.UploadFileAsync(transporter.SourceFolder.AddFile("Default.htm"), transporter.TargetFolder.AddFile("Default.htm"));

        /// <summary>
        /// The publisher's state for a web target whose output folder is also the project folder.
        /// </summary>
        private CentralFileTransporter NewTransporter(string folder, int projectId)
        {
            var top = new Url(folder).ToFolder();
            // A web target whose output folder is also its top folder, as the summary says, with
            // the given cloud project id.
            var target = new CatapultTargetFile
            {
                Project = new CatapultProject { ContentCentralId = projectId },
                Name = "Web",
                Type = "HTML5",
                IsWebHelpBased = true,
                TargetOutputFolder = folder,
                SourceUrl = top.AddFile("Web.fltar"),
                TopFolder = top
            };
            // Files are listed once, recursively, when the transporter is made.
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => new Url(f));
            var publisher = new Publisher { Target = target, CentralApiUrl = mCloud.ApiUrl, Files = new UrlList(files) };
            return new CentralFileTransporter { Publisher = publisher, SourceFolder = top };
        }

        /// <summary>
        /// An output folder holding the given files, each with its own path as content.
        /// </summary>
        private string Output(params string[] files)
        {
            var folder = mCloud.NewFolder("output");
            foreach (var file in files)
            {
                // Each file's content is its own relative path, for example css/styles.css holds
                // "css/styles.css"; parent folders are created for nested names.
                var path = Path.Combine(folder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file);
            }

            return folder;
        }

        /// <summary>
        /// A transporter's TargetFolder is its build id in text.
        /// </summary>
        private static int BuildId(FileTransporter transporter) => int.Parse(transporter.TargetFolder.ToString());

        /// <summary>
        /// The development storage account is the local emulator, the same one as the fixture's
        /// BlobEndpoint. The container name is read from the server's build model.
        /// </summary>
        private CloudBlobContainer Blobs(int buildId) => CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient()
            .GetContainerReference((string)mCloud.Server.GetBuildModel(buildId)["Container"]);
    }
}
