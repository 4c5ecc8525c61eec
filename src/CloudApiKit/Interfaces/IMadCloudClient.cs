/*
 * Declares the REST calls the cloud controllers make: sign-in and session, users, licenses,
 * projects and storage, source control, permissions, publish uploads with build progress, reviews
 * and analytics keys. Nearly every call returns a Task; Login, ShowLoginDialog, GetBearerToken and
 * Initialize return directly. Initialize takes the API path and an optional bearer token, which
 * defaults to null. Several calls take optional paging, branch or filter arguments with defaults
 * fixed in the signature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Models.Analytics;
using TELTATRO.CloudApiKit.Models.Build;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CloudApiKit.Models.Review;
using TELTATRO.CloudApiKit.Models.SourceControl;
using TELTATRO.CloudKit.Models.Common;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.License;
using TELTATRO.CloudKit.Models.Permissions;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CloudKit.Models.SourceControl;
using PermissionCategoryModel = TELTATRO.CloudKit.Domain.Permissions.PermissionCategory;

namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// The cloud REST API as the controllers call it.
    /// </summary>
    public interface IMadCloudClient
    {
        string ApiPath { get; }

        bool IsApiRunningLocally { get; }

        void Initialize(string apiPath, string bearerToken = null);

        Task<bool> CanCheckSessionTokenAsync(string username);

        /// <summary>
        /// Item1 is the success flag and Item2 a message. Program.SignInAsync prints Item2 when
        /// Item1 is false.
        /// </summary>
        Task<Tuple<bool, string>> LoginAsync(string username, string password);

        /// <summary>
        /// Takes no credentials and returns a bool synchronously, unlike LoginAsync.
        /// </summary>
        bool Login();

        bool ShowLoginDialog();

        Task<bool> AuthorizeAsync();

        Task LogoutAsync();

        Task RefreshUserAsync();

        string GetBearerToken();

        Task<Stream> GetStreamAsync(string requestPath);

        Task<TELTATRO.CloudKit.UserTokenModel> GetUserToken();

        Task<UserModel> GetUser(string userId);

        Task<GitLabProjectModel> GetGitProject(int gitProjectId);

        Task<bool> SaveSshKey(string userId, string title, string key);

        Task<List<ProjectUserModel>> GetProjectUsers(int id);

        Task<List<LicenseModel>> GetLicensesCurrentUser();

        Task<List<LicenseSimpleModel>> GetLicensesCurrentUserSimple();

        Task<List<LicenseUserModel>> GetLicenseUsers(int licenseId);

        Task<ProjectDashboardModel> GetProjectDashboard(long projectId);

        Task<ProjectInfoCollectionModel> GetProjectInfoCollection(int projectId);

        /// <summary>
        /// Paged by token; nextPageToken defaults to null.
        /// </summary>
        Task<TELTATRO.CloudKit.CloudList<ProjectSimplifiedWithTeamAndUserModel>> GetProjectByUser(string userId, int licenseId, string nextPageToken = null);

        Task<List<ProjectSimplifiedModel>> GetProjectsSimplified(int licenseId);

        Task<ProjectSimplifiedModel> GetProjectByRemoteUrlAsync(string remoteUrl);

        Task<StorageInfoModel> GetStorageInfoForLicense(int licenseId);

        Task<StorageInfoItemModel> GetStorageInfoForProject(int licenseId, int projectId);

        Task<List<ProjectTreeModel>> GetProjectTree(int projectId);

        Task<Stream> GetProjectPathContent(int projectId, string projectPath);

        Task<List<PermissionCategoryModel>> GetUserPermissionCategories();

        Task<List<PermissionModel>> GetUserPermissionsForLicense(string userId, int licenseId);

        Task<List<PermissionModel>> GetUserPermissionsForProject(string userId, int projectId);

        Task<CommitDetailsModel> GetCommitAsync(int projectId, string commitId);

        /// <summary>
        /// branchName defaults to "master", as it does for ProjectGitCommited and UnprotectBranch.
        /// </summary>
        Task<CommitModel> GetLastCommit(int projectId, string branchName = "master");

        Task<TELTATRO.CloudKit.MadCloudResult> GetAssureProjectsSameLicense(int projectId1, int projectId2);

        Task<ProjectModel> CreateProject(string name, string description, int licenseId, string avatarUrl = null, int? sourceControlProjectId = null);

        Task<bool> DeleteProject(int projectId);

        Task<bool> ProjectGitCommited(int projectId, bool isNewProject = false, string branchName = "master");

        Task<BranchModel> UnprotectBranch(int projectId, string branch = "master");

        Task<TELTATRO.CloudKit.MadCloudResult<SasAuthTokenModel>> RequestSasAuthTokenAsync(int projectId, string targetPath, long bytes, string startupFileName, string branchName = null, string commitId = null, int? buildId = null, bool supportsDesktopProgress = false);

        Task<BuildProgressResponseModel> SendUploadProgressAsync(int buildId, double progress);

        Task<TELTATRO.CloudKit.MadCloudResult> PublishUploadCompleteAsync(int projectId, int buildId, PublishResult result);

        Task<TELTATRO.CloudKit.MadCloudResult<List<ReviewFileModel>>> CreateReviewPackageByLicense(int licenseId, int projectId, List<string> paths, List<string> reviewers, string branchName, string name, string description, string tocPath);

        Task<HttpResponseMessage> UpdateReviewStatus(int reviewId, ReviewFileStatuses status);

        /// <summary>
        /// Defaults: every filter is null, page 0 with 20 per page, isReviewer true and getDirty
        /// false. Paging ends when a page's AllPagesLoaded is true.
        /// </summary>
        Task<ReviewsPageModel> GetReviews(int licenseId, CloudReviewAuthor authorType, List<ReviewFileStatuses> status = null, ReviewFileReviewerStatuses? reviewerStatus = null, int? projectId = null, string path = null, int page = 0, int perPage = 20, bool isReviewer = true, bool getDirty = false);

        Task<TELTATRO.CloudKit.MadCloudResult<string>> CloseReview(int reviewId);

        Task<TELTATRO.CloudKit.MadCloudResult<string>> DownloadReview(int reviewId);

        /// <summary>
        /// The returned file's Content is base64.
        /// </summary>
        Task<TELTATRO.CloudKit.MadCloudResult<GitLabRepositoryFileModel>> GetCollabFile(int reviewId);

        Task<AnalyticsKeyBaseModel> CreateAnalyticsKeyAsync(int licenseId, string name, string description);

        Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int id, string newName, string description);

        /// <summary>
        /// Page 0 with 20 keys per page unless given otherwise.
        /// </summary>
        Task<TELTATRO.CloudKit.MadCloudResult<TELTATRO.CloudKit.PageResult<AnalyticsKeyBaseModel>>> GetAnalyticsKeysAsync(int licenseId, int page = 0, int perPage = 20);

        Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByIdAsync(int id);

        /// <summary>
        /// outputKey is the Guid the API issued as AnalyticsKeyBaseModel.OutputKey.
        /// </summary>
        Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByOutputKeyAsync(Guid outputKey);

        Task<bool> DeleteAnalyticsKeyAsync(int id);
    }
}
