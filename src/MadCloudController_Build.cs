using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Models.Build;
using System;
using System.Threading.Tasks;

namespace TELTATRO.CloudKit
{
    public abstract partial class MadCloudController
    {
        /// <summary>
        /// Request a SAS authentication token to blob upload.
        /// </summary>
        public async Task<MadCloudResult<SasAuthTokenModel>> RequestSasAuthTokenAsync(int projectId, string targetPath, long bytes, string startupFileName, string branchName, string commitId, int? buildId = null, bool supportsDesktopProgress=false)
        {
            // buildId and supportsDesktopProgress are passed on unchanged; the client decides what
            // a null build id means.
            return await mClient.RequestSasAuthTokenAsync(projectId, targetPath, bytes, startupFileName, branchName, commitId, buildId, supportsDesktopProgress);
        }

        /// <summary>
        /// Send upload progress updates during upload.
        /// </summary>
        public async Task<BuildProgressResponseModel> SendUploadProgressAsync(int buildId, double progress)
        {
            return await mClient.SendUploadProgressAsync(buildId, progress);
        }

        /// <summary>
        /// Send post-upload details regarding a publishing job.
        /// </summary>
        public async Task<MadCloudResult> PublishUploadCompleteAsync(int projectId, int buildId, PublishResult result)
        {
            return await mClient.PublishUploadCompleteAsync(projectId, buildId, result);
        }
    }
}
