/*
 * Uploads a build's output files to blob storage for an online build service and reports the
 * build's status back to that service. InitializeAsync logs in through a cloud controller and
 * resolves the project id. BeginSendAsync stages metadata files, requests a shared access token
 * that fixes the build id and blob container, and starts a background loop that posts upload
 * progress every five seconds. Each file upload checks flags that the progress loop sets when the
 * build is canceled or aborted online or stopped locally. A completion result is reported at most
 * once, from CloseAsync on success or from the failure paths, and CleanupAsync deletes the zip and
 * the staged metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CommonInterfacesKit;
using TELTATRO.CompressionKit;
using TELTATRO.CoreKit;
using TELTATRO.PublishingKit;
using TELTATRO.XmlKit;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using MimeMapping;
using System.Web;
using System.Xml;
using TELTATRO.CatapultProjectKit;
using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Models.Build;

namespace TELTATRO.CloudKit
{
    /// <summary>
    /// Transport that uploads to blob storage. Directory creation, file removal and log transfer
    /// are overridden as no-ops, so only file uploads and the status calls reach the service.
    /// </summary>
    public class CentralFileTransporter : FileTransporter
    {
        #region Constants

        /// <summary>
        /// Delay between progress posts in SendProgressReportsAsync, which also bounds how long an
        /// online cancel can go unnoticed by that loop.
        /// </summary>
        private static readonly TimeSpan ProgressReportInterval = TimeSpan.FromSeconds(5);
        private static readonly string PUBLISHFAILED_LOGIN_SYNC = S.Get(32, "Must be logged in and project synchronized before publishing to Flare Online.");
        private static readonly string PUBLISHFAILED_NO_API_URL = S.Get(41, "Unable to find the Flare Online API address. Log in to Flare Online in Flare, or give your license's API URL with -centralInstance or as \"host\" in the Flare Online -credentials entry.");

        #endregion

        #region Properties

        public string ConnectionString { get; set; }

        private MadCloudController? controller;
        /// <summary>
        /// True for a command-line build with no remote process; it only selects which error
        /// message InitializeAsync throws when no API address is found.
        /// </summary>
        private bool IsCommandLinePublish => GlobalVariables.IsMadbuild && string.IsNullOrEmpty(Publisher.RemoteProcess);

        /// <summary>
        /// Set from the token's URI in RequestSasTokenAsync; while it is null, UploadToAzure
        /// uploads nothing.
        /// </summary>
        private CloudBlobContainer? _blobContainer;
        /// <summary>
        /// Destinations copied by StagePublishMetadata, tracked so CleanupAsync can delete them and
        /// any folder they leave empty.
        /// </summary>
        private readonly List<IUrl> _stagedMetadataFiles = new();
        /// <summary>
        /// Cancels the progress loop and any in-flight blob upload; it is canceled by
        /// ReportCompletionAsync, ApplyProgressResponse, CheckStoppedLocally and CleanupAsync.
        /// </summary>
        private readonly CancellationTokenSource _uploadCancellation = new();

        #endregion

        private string? _targetName;
        private IUrl? _zipFile;
        private Uri? _sas;
        private int _projectId;
        /// <summary>
        /// Zero until a token response arrives. ReportCompletionAsync skips reporting while it is
        /// zero, and the value becomes part of the zip name and the target folder.
        /// </summary>
        private int _buildId;
        private bool _hasCommonRootContainer;
        private string? _containerName;
        /// <summary>
        /// Set from the target type when a token is received; while it is false, PreprocessFiles
        /// drops every file except .mclog logs.
        /// </summary>
        private bool _shouldPublish;
        private bool _completionReported;
        /// <summary>
        /// These flags are volatile because the progress loop writes them while upload code may
        /// read them from another thread.
        /// </summary>
        private volatile bool _canceledOnline;
        private volatile bool _abortedOnline;
        private volatile bool _stoppedLocally;
        private volatile string? _canceledByUserName;
        /// <summary>
        /// Byte counters for the file being uploaded, written by the storage progress callback and
        /// read by GetUploadProgress, so every access goes through Interlocked.
        /// </summary>
        private long _currentFileLength;
        private long _currentFileBytesUploaded;
        /// <summary>
        /// Highest progress reported so far; GetUploadProgress never returns less than this.
        /// </summary>
        private double _lastReportedProgress;

        public override bool UploadLogOnError => false;

        /// <summary>
        /// Every file is accepted; filtering happens in PreprocessFiles instead.
        /// </summary>
        public override bool Accepts(IUrl file)
        {
            return true;
        }

        public override void InitializeCredentials(string user, string password)
        {
        }

        /// <summary>
        /// When the target is a CatapultTargetFile, connects the console cloud controller, logs in
        /// and resolves the online project id before the base initialization runs; other targets go
        /// straight to the base.
        /// </summary>
        public override async Task InitializeAsync(string user, string password)
        {
            var target = Publisher.Target as ICatapultTargetFile;

            if (target is CatapultTargetFile targetFile)
            {
                CatapultProject? project = targetFile.Project;
                controller = TorbeTraContainer.Shared.Resolve<IMadCloudProvider>("Console") as MadCloudConsoleController;
                // An API URL set on the publisher is preferred over the one from the controller's
                // selected server subdomain.
                var apiUrl = !string.IsNullOrEmpty(Publisher.CentralApiUrl) ? Publisher.CentralApiUrl : controller.MadCloudModel.SelectedServerSubdomain.ApiPath;

                if (string.IsNullOrEmpty(apiUrl))
                {
                    // Command-line builds get the message about supplying an API URL; other
                    // callers get the login-and-sync message.
                    throw new Exception(IsCommandLinePublish ? PUBLISHFAILED_NO_API_URL : PUBLISHFAILED_LOGIN_SYNC);
                }

                await controller.InitializeAsync(apiUrl, user, password);

                // Fall back to the publish credentials when configured.
                if (!controller.IsLoggedIn && !string.IsNullOrEmpty(Publisher.BearerTokenValue))
                {
                    controller.Login();
                }

                // The id is looked up from the project's source URL only when the project does not
                // already have one.
                if (project?.ContentCentralId == null)
                {
                    await LoadCentralProjectInfoAsync(project, controller);
                }

                // A project that is not known online cannot be published.
                if (project?.ContentCentralId == null)
                {
                    // Reached both when the lookup found nothing and when the project is null.
                    throw new Exception(PUBLISHFAILED_LOGIN_SYNC);
                }

                // _projectId is sent with every token request and completion report.
                _projectId = project.ContentCentralId.Value;
                _targetName = targetFile.Name;
            }

            await base.InitializeAsync(user, password);
        }

        public override async Task BeginSendAsync()
        {
            // The base runs first. Staging then adds metadata files to Publisher.Files, so the
            // Count checked below includes them.
            await base.BeginSendAsync();

            // Without a controller, which happens when InitializeAsync did not set one, nothing is
            // staged and no token is requested.
            if (controller == null || Publisher.Target is not CatapultTargetFile target)
            {
                return;
            }

            StagePublishMetadata(target);

            if (Publisher.Files.Count > 0)
            {
                // The token must be in place before any upload, because it supplies the blob
                // container, the build id and the target folder. If the request throws, the
                // exception leaves BeginSendAsync and the progress loop is never started.
                await RequestSasTokenAsync(target);
                // Not awaited, so the loop runs alongside the uploads until _uploadCancellation is
                // canceled.
                SendProgressReportsAsync(_uploadCancellation.Token);
            }
        }

        /// <summary>
        /// Maps the stop reason to a result. An online cancel wins; an online abort, or a local
        /// abort or cancellation exception, gives Aborted; anything else counts as Failed.
        /// </summary>
        public override async Task OnSendStoppedAsync(Exception? exception)
        {
            PublishResult result;

            if (_canceledOnline)
            {
                result = PublishResult.Canceled;
            }
            else if (_abortedOnline || exception is ThreadUserAbortedException or OperationCanceledException)
            {
                result = PublishResult.Aborted;
            }
            else
            {
                result = PublishResult.Failed;
            }

            try
            {
                // Errors from the report are swallowed so they do not replace the exception that
                // stopped the send.
                await ReportCompletionAsync(result);
            }
            catch (Exception)
            {
            }
        }

        private async Task<MadCloudResult?> ReportCompletionAsync(PublishResult result)
        {
            // Cancellation comes first so the progress loop stops even when no report is sent.
            _uploadCancellation.Cancel();

            // Nothing is reported before a build id exists or after a result was already sent; the
            // null return tells CloseAsync there is nothing to check.
            if (controller == null || _buildId == 0 || _completionReported)
            {
                return null;
            }

            // The flag is set before the await, so a report whose call throws is not retried by
            // later callers.
            _completionReported = true;
            return await controller.PublishUploadCompleteAsync(_projectId, _buildId, result);
        }

        /// <summary>
        /// Posts progress every ProgressReportInterval until the token is canceled, a local stop is
        /// seen, or a response says the build ended online. Errors other than cancellation are
        /// ignored, and the loop tries again on the next tick.
        /// </summary>
        private async Task SendProgressReportsAsync(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    await Task.Delay(ProgressReportInterval, cancellationToken);

                    // Checked before each post so a local stop ends the loop without contacting
                    // the service.
                    if (CheckStoppedLocally())
                    {
                        break;
                    }

                    var response = await controller!.SendUploadProgressAsync(
                        _buildId,
                        GetUploadProgress());

                    if (ApplyProgressResponse(response))
                    {
                        break;
                    }
                }
                catch (OperationCanceledException)
                {
                    // Thrown by Task.Delay or by the request once _uploadCancellation is canceled.
                    break;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// One-off progress post used when a token refresh fails, to tell whether the failure came
        /// from the build ending online; any error here yields false.
        /// </summary>
        private async Task<bool> CheckEndedOnlineAsync()
        {
            try
            {
                var response = await controller!.SendUploadProgressAsync(_buildId, GetUploadProgress());
                return ApplyProgressResponse(response);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the response marks the build canceled or aborted; a null response
        /// counts as neither.
        /// </summary>
        private bool ApplyProgressResponse(BuildProgressResponseModel response)
        {
            if (response?.IsCanceled != true && response?.IsAborted != true)
            {
                return false;
            }

            _canceledByUserName = response.CanceledByUserName;
            // Canceled takes precedence: a response flagged both ways sets only _canceledOnline.
            _canceledOnline = response.IsCanceled;
            _abortedOnline = !response.IsCanceled;
            // Cancels the progress loop and any running blob upload. That upload then throws, and
            // UploadFileAsync maps the error to the online-end exception.
            _uploadCancellation.Cancel();
            return true;
        }

        /// <summary>
        /// User-facing upload progress, from 0 to 1: the share of uploadable files
        /// completed plus the share of bytes uploaded for the current file.
        /// Monotonic because upload retries can repeat earlier work.
        /// </summary>
        private double GetUploadProgress()
        {
            // Example: ProgressMaximum 4, ProgressValue 1 and 50 of 200 bytes of the current file
            // sent give (1 + 0.25) / 4 = 0.3125.
            var context = Publisher.ExecContext;
            int maximum = context.ProgressMaximum;

            // With no known maximum, the last reported value is repeated rather than dividing by
            // zero.
            if (maximum <= 0)
            {
                return _lastReportedProgress;
            }

            long fileLength = Interlocked.Read(ref _currentFileLength);
            // The fraction is zero between files, because UploadToAzure resets the length to zero
            // when each upload ends.
            double fileFraction = fileLength > 0
                ? (double)Interlocked.Read(ref _currentFileBytesUploaded) / fileLength
                : 0;

            // Both the file fraction and the total are capped at 1, so a byte count above the
            // length cannot push progress past 1.
            double progress = Math.Min(1, (context.ProgressValue + Math.Min(1, fileFraction)) / maximum);

            _lastReportedProgress = Math.Max(_lastReportedProgress, progress);
            return _lastReportedProgress;
        }

        /// <summary>
        /// Reads the execution context's abort state. On abort it records the local stop and
        /// cancels uploads, so UploadFileAsync returns ThreadUserAbortedException at its next
        /// check.
        /// </summary>
        private bool CheckStoppedLocally()
        {
            var context = Publisher.ExecContext;

            if (!context.Abort && !context.CheckAborted())
            {
                return false;
            }

            _stoppedLocally = true;
            _uploadCancellation.Cancel();
            return true;
        }

        private bool EndedOnline => _canceledOnline || _abortedOnline;

        /// <summary>
        /// Builds the exception UploadFileAsync returns once the build ended online. An online
        /// abort gets its own message, and a cancel names the user when the service supplied one.
        /// </summary>
        private Exception CreateEndedOnlineException()
        {
            string message;

            if (_abortedOnline)
            {
                message = S.Get(40, "Flare Online aborted the build after it lost contact with Flare Desktop.");
            }
            else if (string.IsNullOrEmpty(_canceledByUserName))
            {
                message = S.Get(38, "The build was canceled in Flare Online.");
            }
            else
            {
                message = string.Format(
                    S.Get(39, "The build was canceled in Flare Online by {0}."),
                    _canceledByUserName);
            }

            // This is an OperationCanceledException, so OnSendStoppedAsync classifies it as
            // Aborted unless _canceledOnline is set.
            return new OperationCanceledException(message);
        }

        /// <summary>
        /// Sets the project's id from the service's project matching its source URL; when nothing
        /// matches, the id stays null and InitializeAsync throws.
        /// </summary>
        private async Task LoadCentralProjectInfoAsync(CatapultProject project, MadCloudController madCloudController)
        {
            if (project.ContentCentralId.HasValue || madCloudController == null)
            {
                return;
            }

            LogLine(S.Get(36, "Loading Flare Online project information..."));
            var info = await madCloudController.GetProjectBySourceUrlAsync(project.SourceUrl);
            project.ContentCentralId = info?.Id;
            LogLine(string.Format(S.Get(35, "Flare Online project ID: {0}"), project.ContentCentralId));
        }

        public override void PreprocessFiles(UrlList uploadFiles, UrlList? removeFiles)
        {
            // The pattern matches names with any extension except mclog, so those files are
            // removed; names without a dot do not match and remain.
            if (!_shouldPublish)
            {
                // Upload only the log files.
                uploadFiles.RemoveFilesByNameUsingRegex(@"^.*\.(?!mclog$)[^.]+$");
            }

            base.PreprocessFiles(uploadFiles, removeFiles);
        }

        /// <summary>
        /// Tries the upload up to three times, as i runs from 0 to 2. A StorageException on the
        /// first two attempts triggers a fresh token for the same build and a retry. Any other
        /// exception, or a third failure, reports Failed, logs the error and returns it. A null
        /// return means success.
        /// </summary>
        public override async Task<Exception?> UploadFileAsync(IUrl source, IUrl target)
        {
            int maxAttempts = 2;

            for (int i = 0; i <= maxAttempts; i++)
            {
                try
                {
                    // Checked before each attempt so no upload starts once the build ended online
                    // or was stopped locally.
                    if (EndedOnline)
                    {
                        return await StopForOnlineEndAsync();
                    }

                    if (_stoppedLocally)
                    {
                        return new ThreadUserAbortedException();
                    }

                    await UploadToAzure(source, target);
                    break;
                }
                catch (Exception e)
                {
                    // Checked again after a failure, because a canceled upload throws and the real
                    // cause is one of these flags.
                    if (EndedOnline)
                    {
                        return await StopForOnlineEndAsync();
                    }

                    if (_stoppedLocally)
                    {
                        return new ThreadUserAbortedException();
                    }

                    // Example: two StorageExceptions in a row each refresh the token, and a third
                    // one at i = 2 goes to the failure branch.
                    if (e is StorageException && i < maxAttempts)
                    {
                        // The token may have expired during a long upload; request a fresh one and retry.
                        var catapultTargetFile = Publisher.Target as CatapultTargetFile;
                        try
                        {
                            // Passes the existing build id, unlike the first request from
                            // BeginSendAsync, which passes none.
                            await RequestSasTokenAsync(catapultTargetFile, _buildId);
                        }
                        catch (Exception)
                        {
                            // A refresh can fail because the service already ended the build; in
                            // that case the online-end result is returned instead of rethrowing.
                            if (await CheckEndedOnlineAsync())
                            {
                                return await StopForOnlineEndAsync();
                            }

                            throw;
                        }
                    }
                    else
                    {
                        // Completion is reported as Failed before the error is returned, so the
                        // service is told even if no later call reports.
                        await ReportCompletionAsync(PublishResult.Failed);
                        Publisher.ExecContext.LogException(string.Format(S.Get(31, "Failed to publish to Flare Online: {0}"), e.Message));
                        return e;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reports Canceled or Aborted to match the online flags, logs the message and returns the
        /// exception as the upload result.
        /// </summary>
        private async Task<Exception?> StopForOnlineEndAsync()
        {
            await ReportCompletionAsync(_canceledOnline ? PublishResult.Canceled : PublishResult.Aborted);
            var exception = CreateEndedOnlineException();
            Publisher.ExecContext.LogException(exception.Message);
            return exception;
        }

        /// <summary>
        /// Streams one file to a block blob named by the target path; it does nothing when no
        /// container exists.
        /// </summary>
        private async Task UploadToAzure(IUrl source, IUrl target)
        {
            if (_blobContainer != null)
            {
                string blobName = target.ToString();
                var blockBlob = _blobContainer.GetBlockBlobReference(blobName);
                // The content type is taken from the file name's extension.
                blockBlob.Properties.ContentType = MimeUtility.GetMimeMapping(Path.GetFileName(blobName) ?? string.Empty);
                var cancellationToken = _uploadCancellation.Token;

                // FileShare.None keeps other readers and writers off the file for the length of
                // the upload.
                using (var fs = File.Open(source.ToFileSystemPath(), FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    Interlocked.Exchange(ref _currentFileBytesUploaded, 0);
                    // Counters are reset before the upload so GetUploadProgress never mixes in
                    // bytes from the previous file.
                    Interlocked.Exchange(ref _currentFileLength, fs.Length);

                    try
                    {
                        var progress = new BytesUploadedProgress(bytes => Interlocked.Exchange(ref _currentFileBytesUploaded, bytes));
                        // The upload honors _uploadCancellation, so an online cancel or a local
                        // stop interrupts it with an exception.
                        await blockBlob.UploadFromStreamAsync(fs, accessCondition: null, options: null, operationContext: null, progress, cancellationToken);
                    }
                    finally
                    {
                        // Runs even when the upload throws, so a failed file contributes no
                        // partial fraction.
                        Interlocked.Exchange(ref _currentFileLength, 0);
                    }
                }

                // Writes the blob's properties, including the content type set above, once the
                // upload is done.
                await blockBlob.SetPropertiesAsync(accessCondition: null, options: null, operationContext: null, cancellationToken);
            }
        }

        /// <summary>
        /// Reports Success, which is skipped when a Failed, Canceled or Aborted result was already
        /// sent or when no build id exists.
        /// </summary>
        public override async Task CloseAsync()
        {
            var result = await ReportCompletionAsync(PublishResult.Success);

            // A failed completion report is logged; the base class close and cleanup run either way.
            if (result != null && !result.Succeeded)
            {
                Publisher.ExecContext.LogWarning(S.Get(37, "Unable to complete publish cleanup tasks."), 102);
            }

            await base.CloseAsync();
        }

        /// <summary>
        /// Cancels background work and deletes the zip and the staged metadata files. It then
        /// removes each folder they lived in if that folder has no files and no subfolders left.
        /// </summary>
        public override async Task CleanupAsync()
        {
            _uploadCancellation.Cancel();

            if (_zipFile != null)
            {
                FileSystem.Shared.TryDeleteFile(_zipFile);
            }

            foreach (var file in _stagedMetadataFiles)
            {
                FileSystem.Shared.TryDeleteFile(file);
            }

            foreach (var folder in _stagedMetadataFiles.Select(file => file.ToFolder()))
            {
                if (FileSystem.Shared.CollectFiles(folder).Count == 0 && FileSystem.Shared.CollectFolders(folder).Count == 0)
                {
                    FileSystem.Shared.TryDeleteFolder(folder);
                }
            }

            // Cleared so a second cleanup call does not repeat the same deletions.
            _zipFile = null;
            _stagedMetadataFiles.Clear();
            await base.CleanupAsync();
        }

        /// <summary>
        /// Copies the publish metadata files to their upload locations and adds them to the files to upload.
        /// </summary>
        private void StagePublishMetadata(CatapultTargetFile target)
        {
            // Publisher.Files is replaced with a new UrlList built from its current contents
            // before staged files are added to it.
            Publisher.Files = new UrlList(Publisher.Files);

            foreach (var publishFile in target.GetPublishMetadataFilesForUpload())
            {
                var source = publishFile.Item1;
                var destination = publishFile.Item2;
                // Recorded before copying, so CleanupAsync also tries to delete a destination
                // whose copy throws.
                _stagedMetadataFiles.Add(destination);

                FileSystem.Shared.CreateDirectory(destination.ToFolder());
                FileSystem.Shared.CopyFile(source, destination);

                Publisher.Files.AddUnique(destination.ToUrl());
            }
        }

        /// <summary>
        /// Compresses the whole SourceFolder and moves the zip into it under a name such as
        /// Target_42.zip for target Target and build 42. It appends the zip to uploadFiles; if the
        /// move fails, the list comes back without it.
        /// </summary>
        public override UrlList CompressFiles(UrlList uploadFiles, bool remove = false)
        {
            // Get file name.
            var defaultFileName = String.Format("{0}_{1}.zip", _targetName, _buildId);

            // Zip files to a temp location.
            var internalZipFile = CompressionHelper.CompressFolder(SourceFolder);

            // Move the file to top-level folder.
            var zipFile = SourceFolder.AddFile(defaultFileName);
            if (FileSystem.Shared.TryMoveFile(internalZipFile, zipFile))
            {
                // Tracked only after a successful move, so CleanupAsync deletes the file at its
                // final location.
                _zipFile = zipFile;
                uploadFiles.Add(_zipFile.ToUrl());
            }

            return uploadFiles;
        }

        /// <summary>
        /// Returns null to report no error; block blob names carry the full path, so no directory
        /// is created.
        /// </summary>
        public override Exception CreateDirectory(IUrl url)
        {
            return null;
        }

        public override Task DownloadLogFileAsync()
        {
            return Task.CompletedTask;
        }

        public override Task DownloadLogFileAsync(IUrl targetPath)
        {
            return Task.CompletedTask;
        }

        public override Task UploadLogFileAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Nothing is removed online; null reports success.
        /// </summary>
        public override Task<Exception?> RemoveFileAsync(IUrl url)
        {
            return Task.FromResult<Exception?>(null);
        }

        /// <summary>
        /// Requests a token sized by the total bytes under TargetOutputFolder and tagged with the
        /// branch and commit from the target's log file when that file exists. It takes the build
        /// id, container name and target folder from the response. It throws the login-and-sync
        /// error when no controller exists or no result comes back.
        /// </summary>
        private async Task RequestSasTokenAsync(CatapultTargetFile? target, int? buildId = null)
        {
            if (controller != null)
            {
                // Counts every file in all subfolders.
                long fileLength = Directory.GetFiles(target.TargetOutputFolder, "*", SearchOption.AllDirectories).Sum(t => new FileInfo(t).Length);
                // Source path relative to TopFolder, with its extension removed.
                string fileRelativePath = target.SourceUrl.ToRelative(target.TopFolder).RemoveExtension().ToFileSystemPath();
                string? branch = null;
                string? commit = null;

                var logFile = target.GetLogFileUrl();

                if (logFile.DoesFileExist())
                {
                    var logFileLoader = new LogFile();
                    logFileLoader.Load(logFile);

                    branch = logFileLoader.Branch;
                    commit = logFileLoader.Commit;
                }

                // Text arguments are URL-encoded before sending.
                var sasTokenResponse = await controller.RequestSasAuthTokenAsync(
                    _projectId,
                    HttpUtility.UrlEncode(fileRelativePath),
                    fileLength,
                    HttpUtility.UrlEncode(GetOutputFileName()),
                    HttpUtility.UrlEncode(branch),
                    HttpUtility.UrlEncode(commit),
                    buildId,
                    true);

                if (sasTokenResponse?.Result != null)
                {
                    var buildModel = sasTokenResponse.Result;
                    _sas = new Uri(buildModel.Sas);
                    _blobContainer = new CloudBlobContainer(_sas);

                    _buildId = buildModel.Id;
                    _containerName = buildModel.ContainerName;
                    _hasCommonRootContainer = buildModel.HasCommonRootContainer;
                    // Decided here from the target type, because PreprocessFiles reads it only
                    // after the token arrives.
                    _shouldPublish = ShouldPublishFiles(target.Type);

                    // Example: build 42 gives target folder 42, or container/42 when the response
                    // says a common root container is used.
                    TargetFolder = new Url($"{_buildId}", default(UrlParseOptions), UriKind.RelativeOrAbsolute);

                    if (_hasCommonRootContainer)
                    {
                        TargetFolder = new Url(_containerName, default(UrlParseOptions), UriKind.RelativeOrAbsolute).AddFolder(TargetFolder.ToFileSystemPath());
                    }

                    return;
                }
            }

            throw new Exception(PUBLISHFAILED_LOGIN_SYNC);
        }

        /// <summary>
        /// Passes the bytes-transferred count of each storage progress report to a callback;
        /// UploadToAzure uses it to update _currentFileBytesUploaded.
        /// </summary>
        private sealed class BytesUploadedProgress : IProgress<Microsoft.WindowsAzure.Storage.Core.Util.StorageProgress>
        {
            private readonly Action<long> _onReport;

            public BytesUploadedProgress(Action<long> onReport)
            {
                _onReport = onReport;
            }

            public void Report(Microsoft.WindowsAzure.Storage.Core.Util.StorageProgress value)
            {
                _onReport(value.BytesTransferred);
            }
        }

        /// <summary>
        /// Chooses the default name and extension for the output type and returns the resolved
        /// output file name sent with the token request; types not listed return null.
        /// </summary>
        private string GetOutputFileName()
        {
            CatapultTargetFile targetFile = Publisher.Target as CatapultTargetFile;

            string? extension = null;
            string? defaultName = null;
            StringList? allowedExtensions = null;

            if (targetFile != null)
            {
                // Example: web help with no OutputFile becomes Default.htm before
                // ToCustomTopicFileExtension is applied, while an OutputFile of Start.html keeps
                // its name because html is allowed.
                if (targetFile.IsWebHelpBased)
                {
                    extension = "htm";
                    defaultName = "Default";
                    allowedExtensions = new StringList("htm;html");
                }
                else if (targetFile.IsHtmlHelp)
                {
                    extension = "chm";
                    defaultName = targetFile.Name;
                }
                else if (targetFile.IsDotNetHelp)
                {
                    extension = "mchelp";
                    defaultName = "Manual";
                }
                else if (targetFile.IsDita)
                {
                    extension = "ditamap";
                    defaultName = "DitaMap";
                }
                else if (targetFile.IsMsWord)
                {
                    extension = "doc";
                    defaultName = targetFile.Name ?? "WordOutput";
                    // Word output keeps any of these extensions and otherwise gets .doc.
                    allowedExtensions = new StringList("xml;doc;docx;xps;pdf");
                }
                else if (targetFile.IsPdf)
                {
                    extension = "pdf";
                    defaultName = targetFile.Name;
                }
                else if (targetFile.IsEpub)
                {
                    extension = "epub";
                    defaultName = targetFile.Name;
                }
                else
                {
                    return null;
                }
            }

            return ProcessOutputFileName(targetFile, defaultName, extension, allowedExtensions);
        }

        /// <summary>
        /// Case-sensitive check against the listed aliases. Any of them returns false, so those
        /// targets upload only log files; any other alias returns true.
        /// </summary>
        private bool ShouldPublishFiles(string targetAlias)
        {
            return targetAlias != "Dita" &&
                   targetAlias != "DotNetHelp" &&
                   targetAlias != "HtmlHelp" &&
                   targetAlias != "EclipseHelp" &&
                   targetAlias != "EPUB" &&
                   targetAlias != "MsWord" &&
                   targetAlias != "HTML" &&
                   targetAlias != "WebHelpPlus" &&
                   targetAlias != "XPS" &&
                   targetAlias != "CleanXHTML";
        }

        /// <summary>
        /// Expands variables in the target's OutputFile, or uses defaultName when that is empty,
        /// and trims the result. It appends the extension unless the name already ends with an
        /// allowed one, compared ignoring case. It then applies the target's custom topic file
        /// extension.
        /// </summary>
        private string ProcessOutputFileName(CatapultTargetFile target, string defaultName, string extension, StringList? allowedExtensions = null)
        {
            string? outputFileText = target?.OutputFile;
            string outputFileName = !String.IsNullOrEmpty(outputFileText)
                ? ProcessVariableText(outputFileText, target)
                : defaultName;

            // In some cases, the output name can contain extra spaces at the end.
            outputFileName = outputFileName.Trim();

            // Append the extension when the name lacks an allowed one.
            if ((allowedExtensions ?? new StringList(extension)).Any(x => outputFileName.EndsWith("." + x, StringComparison.InvariantCultureIgnoreCase)) == false)
            {
                // Example: "Guide " with extension pdf and no allowed list becomes Guide.pdf,
                // while "Guide.PDF" is kept as it is.
                outputFileName = outputFileName + "." + extension;
            }

            var result = target?.ToCustomTopicFileExtension(new Url(outputFileName), false);
            return result.ToString();
        }

        /// <summary>
        /// Delegates to VariableTextParser with LookupVariable as the resolver.
        /// </summary>
        private string ProcessVariableText(string text, IVariableSource target, IUrl? url = null, XmlNode? node = null)
        {
            return VariableTextParser.ProcessVariableText(text, target, LookupVariable, url, node);
        }

        /// <summary>
        /// Splits the long name into scope and local name, rebuilds it with FormatLongVariable and
        /// looks it up in the target's project; returns null when the target is not a
        /// CatapultTargetFile.
        /// </summary>
        private VariableDefinition? LookupVariable(string longName, IVariableSource target)
        {
            var project = target as CatapultTargetFile;
            VariableFormatter.SplitLongVariable(longName, out var scope, out var localName);
            return project?.Project.LookupVariable(VariableFormatter.FormatLongVariable(scope, localName), target);
        }
    }
}
