/*
 * Wraps the cloud client's review, user and project calls, and keeps mReviewMap in step with them.
 * mReviewMap maps a topic path to its open reviews. SetupReviewMap fills it from pending in-review
 * items. CreateReviewPackage adds each created review, while UpdateReviewStatus and
 * CloseReviewFile drop a path's entry. This lets IsFileUpForReview answer from memory without a
 * server call. Review data can also be kept as a JSON file saved beside its topic file.
 */
using Newtonsoft.Json;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Models.Identity;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudApiKit.Models.Review;
using TELTATRO.CloudApiKit.Models.SourceControl;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TELTATRO.CloudKit
{
    public abstract partial class MadCloudController
    {
        public async Task<MadCloudResult<List<ReviewFileModel>>> CreateReviewPackage(int licenseId, int projectId, List<string> paths, List<string> reviewers, string branchName, string name, string description, string tocPath)
        {
            var reviewResults = await mClient.CreateReviewPackageByLicense(licenseId, projectId, paths, reviewers, branchName, name, description, tocPath);
            // The map is filled only on success, but the result is returned either way so callers
            // can read the failure.
            if (reviewResults != null && reviewResults.Succeeded)
            {
                // cache the reviews
                foreach (var review in reviewResults.Result)
                {
                    this.AddTopicToReviewMap(review);
                }
            }
            return reviewResults;
        }

        public async Task<HttpResponseMessage> UpdateReviewStatus(ReviewFileModel review, ReviewFileStatuses status)
        {
            var response = await mClient.UpdateReviewStatus(review.Id, status);

            // Any new status other than InReview takes the review out of the cache. A NotFound
            // response is handled like success here, so the entry is dropped as well.
            if (status != ReviewFileStatuses.InReview && response != null)
            {
                // check for success or reference
                if (response.IsSuccessStatusCode || response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    // This removes the whole list stored for the path, so other cached reviews of
                    // the same path, such as ones on other branches, leave the cache too.
                    this.RemoveTopicFromReviewMap(review);
                }
            }

            return response;
        }

        public async Task<IList<ReviewFileModel>> GetReviews(int licenseId, CloudReviewAuthor reviewLookup, List<ReviewFileStatuses> status = null, ReviewFileReviewerStatuses? reviewerStatus = null, int? projectId = null, string path = null, int page = 0, int perPage = 20, bool isReviewer = true, bool getDirty = false)
        {
            ReviewsPageModel pagedModel = null;
            var models = new List<ReviewFileModel>();

            int pageVal = page;
            // page is only the starting page; every later page is fetched as well. For example,
            // with page 0, perPage 20 and 45 reviews, pages 0, 1 and 2 are requested if the server
            // marks the third as AllPagesLoaded. A null page also ends the loop, keeping whatever
            // was already collected.
            do
            {
                pagedModel = await this.mClient.GetReviews(licenseId, reviewLookup, status, reviewerStatus, projectId, path, pageVal, perPage, isReviewer, getDirty);
                if (pagedModel != null)
                {
                    models.AddRange(pagedModel.Reviews);
                }
                pageVal++;
            } while (pagedModel != null && !pagedModel.AllPagesLoaded);
            
            return models;
        }

        public async Task<IList<UserModel>> GetLicenseUsers(int licenseId)
        {
            var users = new List<UserModel>();
            var result = await this.mClient.GetLicenseUsers(licenseId);
            if (result != null)
            {
                foreach (var license in result)
                {
                    // Only active, non-deleted entries contribute their user, so a user whose
                    // entry is inactive is left out.
                    if (license.IsActive && !license.IsDeleted)
                    {
                        if (license.User.Avatar != null)
                        {
                            // The avatar's Url is overwritten with the client's API path, not
                            // combined with it.
                            license.User.Avatar.Url = this.mClient.ApiPath;
                        }

                        users.Add(license.User);
                    }
                }
            }
            return users;
        }

        public async Task<ProjectDashboardModel> GetProjectDashboard(int projectId)
        {
            return await this.mClient.GetProjectDashboard(projectId);
        }

        public string GetBearerToken()
        {
            return this.mClient?.GetBearerToken();
        }
        public async Task<UserModel> GetUser(string userId)
        {
            var userModel =  await this.mClient.GetUser(userId);
            if (userModel != null && userModel.Avatar != null)
            {
                userModel.Avatar.Url = this.mClient.ApiPath;
            }

            return userModel;
        }

        public async Task<bool> IsLatestSourceFiles(int projectId, UrlDictionary filesMap)
        {
            var editor = Application.Shared.PrimaryMdiEditor;
            var provider = editor.SourceControlProvider;
            // When no git provider is active or no user is logged in, the check is skipped and the
            // files count as latest.
            if (provider != null && provider.IsGit && this.IsLoggedIn)
            {
                var gitProvider = provider as IDistributedProvider;
                if (gitProvider == null)
                {
                    return false;
                }

                var branch = provider.GetCurrentBranch();

                var latestCommitServer = await this.mClient.GetLastCommit(projectId, branch);
                var latestCommitLocal = gitProvider.LastCommitId(branch);

                // The server's last commit on the current branch must match the local one. A null
                // server commit gives a null id, which differs from any local id.
                if (latestCommitServer?.Id != latestCommitLocal)
                {
                    return false;
                }

                // Even with matching commits, an uncommitted local change to any file in filesMap
                // means the server copy is not the latest.
                foreach (var change in provider.GetPendingChanges(provider.WorkingFolder, true))
                {
                    if (filesMap.Contains(change.Url as Url))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public async Task<List<ProjectUserModel>> GetProjectUsers(int projectId)
        {
            return await this.mClient.GetProjectUsers(projectId);
        }

        public bool IsFileUpForReview(string topicContentPath, string branchName)
        {
            if (this.mReviewMap == null)
            {
                return false;
            }

            // Needs both a cached entry for the exact path and a review on the same branch name;
            // the comparison is ordinal and case-sensitive.
            return this.mReviewMap.TryGetValue(topicContentPath, out var list) && list.Any(r => r.BranchName == branchName);
        }

        public async Task<MadCloudResult<string>> CloseReviewFile(ReviewFileModel review)
        {
            if (review == null)
            {
                return null;
            }

            var result = await this.mClient.CloseReview(review.Id);
            if (result?.Succeeded == true)
            {
                this.RemoveTopicFromReviewMap(review);
            }
            return result;
        }

        public async Task<MadCloudResult<string>> DownloadReviewFile(ReviewFileModel review)
        {
            if (review == null)
            {
                return null;
            }

            return await this.mClient.DownloadReview(review.Id);
        }

        public ReviewFileModel LoadReview(Url path)
        {
            // Review files reside next to the original topic xml files.
            var json = path.AddExtension("json") as Url;
            // With no JSON file beside the topic there is no saved review, and null is returned.
            if (!json.DoesFileExist())
            {
                return null;
            }

            var data = FileSystem.Shared.TryReadStringFromDisk(json);
            return JsonConvert.DeserializeObject<ReviewFileModel>(data);
        }

        public bool SaveReview(ReviewFileModel review, Url path)
        {
            // Save the json version, next to the xml file.
            var json = path.AddExtension("json") as Url;

            // The old JSON file is deleted first, so the result is whatever TryWriteToDisk reports
            // for the fresh write.
            if (json.DoesFileExist())
            {
                FileSystem.Shared.TryDeleteFile(json);
            }

            var data = JsonConvert.SerializeObject(review);
            return FileSystem.Shared.TryWriteToDisk(data, json);
        }

        public async Task<GitLabRepositoryFileModel> GetCollabFile(int reviewId)
        {
            MadCloudResult<GitLabRepositoryFileModel> file = await mClient.GetCollabFile(reviewId);
            if (file != null && file.Succeeded)
            {
                return file.Result;
            }
            return null;
        }

        public void DeleteReview(Url path)
        {
            FileSystem.Shared.TryDeleteFile(path);
            // The topic file and its json and original siblings are each removed independently.
            FileSystem.Shared.TryDeleteFile(path.AddExtension("json"));
            FileSystem.Shared.TryDeleteFile(path.AddExtension("original"));
        }

        private async Task SetupReviewMap(int licenseId, int projectId)
        {
            var statuses = new List<ReviewFileStatuses>() { ReviewFileStatuses.InReview };
            // Loads only reviews this user initiated that are still InReview with Pending
            // reviewers for the project. Paging starts at 0 with 20 per page, and GetReviews walks
            // every page.
            RefreshReviewMap(await GetReviews(licenseId, CloudReviewAuthor.Initiator, statuses, ReviewFileReviewerStatuses.Pending, projectId, null, 0, 20, false));
        }

        public void RefreshReviewMap(IList<ReviewFileModel> reviews)
        {
            // A null list leaves the existing cache untouched instead of emptying it.
            if (reviews == null)
            {
                return;
            }

            this.ClearReviewMap();

            foreach (var review in reviews)
            {
                List<ReviewFileModel> list = null;
                // Reviews are grouped by path, so two reviews of one topic on different branches
                // share a list.
                if (!this.mReviewMap.TryGetValue(review.Path, out list))
                {
                    list = new List<ReviewFileModel>();
                    this.mReviewMap.TryAdd(review.Path, list);
                }

                list.Add(review);
            }
        }

        private void ClearReviewMap()
        {
            this.mReviewMap?.Clear();
        }

        private void AddTopicToReviewMap(ReviewFileModel model)
        {
            List<ReviewFileModel> list = null;
            // The list for each path is a plain List, so only adding and removing whole keys goes
            // through the concurrent dictionary.
            if (!this.mReviewMap.TryGetValue(model.Path, out list))
            {
                list = new List<ReviewFileModel>();
                this.mReviewMap.TryAdd(model.Path, list);
            }

            list.Add(model);
        }

        private void RemoveTopicFromReviewMap(ReviewFileModel model)
        {
            List<ReviewFileModel> list = null;
            this.mReviewMap.TryRemove(model.Path, out list);
        }
    }
}
