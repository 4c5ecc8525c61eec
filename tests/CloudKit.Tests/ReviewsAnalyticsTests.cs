using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Models.Review;
using TELTATRO.CoreKit;
using TELTATRO.SourceSafeKit;
using Xunit;

namespace TELTATRO.CloudKit.Tests
{
    /// <summary>
    /// Reviews and analytics keys through the controller as the registry makes it.
    /// </summary>
    public class ReviewsAnalyticsTests : IClassFixture<CloudFixture>
    {
        private const string Topic1 = "Content/Topic1.htm";
        private const string Topic2 = "Content/Topic2.htm";
        private readonly CloudFixture mCloud;

        public ReviewsAnalyticsTests(CloudFixture cloud)
        {
            mCloud = cloud;
        }

        [Fact]
        public async Task ReviewPackageIsListedReadClosedAndCompleted()
        {
            var controller = mCloud.SignIn("alice");
            var folder = mCloud.NewFolder("reviews");
            File.WriteAllText(Path.Combine(folder, "Project.flprj"), "<CatapultProject />");
            Directory.CreateDirectory(Path.Combine(folder, "Content"));
            File.WriteAllText(Path.Combine(folder, Topic1), "<p>one</p>");
            File.WriteAllText(Path.Combine(folder, Topic2), "<p>two</p>");
            var project = Application.Shared.PrimaryMdiEditor.OpenProject(new Url(Path.Combine(folder, "Project.flprj")));
            Assert.True(controller.BindProject(null, project, await controller.GetBindProjectModelAsync(project)).WasBound);
            var id = project.ContentCentralId.Value;
            var license = mCloud.Alice.LicenseId;
            var inReview = new List<ReviewFileStatuses> { ReviewFileStatuses.InReview };

            var package = await controller.CreateReviewPackage(license, id, new List<string> { Topic1, Topic2 }, new List<string> { "bob", mCloud.Alice.Id }, "master", "Package", null, "Toc.fltoc");
            Assert.True(controller.IsFileUpForReview(Topic2, "master"));
            var reviews = await controller.GetReviews(license, CloudReviewAuthor.CurrentUser, inReview, ReviewFileReviewerStatuses.Pending, id, null, 0, 1);
            Assert.Equal(package.Result.Select(r => r.Id), reviews.Select(r => r.Id));
            Assert.Equal(reviews[1].Id, Assert.Single(await controller.GetReviews(license, CloudReviewAuthor.Initiator, null, null, id, Topic2)).Id);

            controller.RefreshReviewMap(new List<ReviewFileModel>());
            await controller.LookupProject(id);
            Assert.True(controller.IsFileUpForReview(Topic1, "master"));

            Assert.Equal("<p>one</p>", (await controller.DownloadReviewFile(reviews[0])).Result);
            Assert.Equal("<p>two</p>", Encoding.UTF8.GetString(Convert.FromBase64String((await controller.GetCollabFile(reviews[1].Id)).Content)));
            Assert.False((await controller.DownloadReviewFile(new ReviewFileModel { Id = 999999 })).Succeeded);
            Assert.Null(await controller.GetCollabFile(999999));

            var copy = new Url(Path.Combine(mCloud.NewFolder("copy"), "Topic1.htm"));
            File.WriteAllText(copy.ToFileSystemPath(), "<p>one</p>");
            Assert.True(controller.SaveReview(reviews[0], copy));
            Assert.Equal(reviews[0].Path, controller.LoadReview(copy).Path);
            controller.DeleteReview(copy);
            Assert.False(copy.DoesFileExist());
            Assert.Null(controller.LoadReview(copy));

            using (var response = await controller.UpdateReviewStatus(reviews[0], ReviewFileStatuses.Completed))
            {
                Assert.True(response.IsSuccessStatusCode);
            }

            Assert.True((await controller.CloseReviewFile(reviews[1])).Succeeded);
            Assert.False(controller.IsFileUpForReview(Topic1, "master") || controller.IsFileUpForReview(Topic2, "master"));
            Assert.Empty(await controller.GetReviews(license, CloudReviewAuthor.CurrentUser, inReview, null, id, null, 0, 20, false));

            // The local files are the latest while the commit matches and no mapped file changed.
            var files = new UrlDictionary { [new Url(Path.Combine(folder, Topic1))] = null };
            File.WriteAllText(Path.Combine(folder, Topic2), "<p>two, changed</p>");
            Assert.True(await controller.IsLatestSourceFiles(id, files));
            File.WriteAllText(Path.Combine(folder, Topic1), "<p>one, changed</p>");
            Assert.False(await controller.IsLatestSourceFiles(id, files));
            var git = (GitProvider)Application.Shared.PrimaryMdiEditor.SourceControlProvider;
            Assert.True(git.StageFiles(project.GetFilesForRepo(), "Local change"));
            Assert.False(await controller.IsLatestSourceFiles(id, files));
        }

        [Fact]
        public async Task ReviewMapKeepsBranchesApartDropsNotFoundAndIgnoresNull()
        {
            var controller = mCloud.SignIn("alice");
            var review = new ReviewFileModel { Id = 999999, Path = Topic1, BranchName = "master" };
            controller.RefreshReviewMap(new List<ReviewFileModel> { review, new ReviewFileModel { Id = 999998, Path = Topic1, BranchName = "dev" } });
            Assert.True(controller.IsFileUpForReview(Topic1, "dev") && controller.IsFileUpForReview(Topic1, "master"));
            Assert.False(controller.IsFileUpForReview(Topic1, "other"));

            controller.RefreshReviewMap(null);
            using (var response = await controller.UpdateReviewStatus(review, ReviewFileStatuses.InReview))
            {
                Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            }

            Assert.True(controller.IsFileUpForReview(Topic1, "master"));
            (await controller.UpdateReviewStatus(review, ReviewFileStatuses.Completed)).Dispose();
            Assert.False(controller.IsFileUpForReview(Topic1, "dev"));

            // Signed out, the client gives no result to close the review with.
            await controller.LogoutAsync();
            Assert.Null(await controller.CloseReviewFile(review));
        }

        [Fact]
        public async Task AnalyticsKeysAreCreatedRenamedFoundAndDeleted()
        {
            var controller = mCloud.SignIn("alice");
            var license = mCloud.Alice.LicenseId;
            var web = await controller.CreateAnalyticsKeyAsync(license, "Web", "Web output");
            var mobile = await controller.CreateAnalyticsKeyAsync(license, "Mobile", null);
            Assert.Null(await controller.CreateAnalyticsKeyAsync(license, "", null));

            Assert.Equal("Website", (await controller.UpdateAnalyticsKeyAsync(web.Id, "Website", null)).Name);
            Assert.Equal(new[] { "Website", "Mobile" }, (await controller.GetAnalyticsKeysAsync(license)).Select(k => k.Name));
            Assert.Equal("Mobile", (await controller.GetAnalyticsKeyByIdAsync(mobile.Id)).Name);
            Assert.Equal(web.Id, (await controller.GetAnalyticsKeyByOutputKeyAsync(web.OutputKey)).Id);

            Assert.True(await controller.DeleteAnalyticsKeyAsync(mobile.Id));
            Assert.False(await controller.DeleteAnalyticsKeyAsync(mobile.Id));
            Assert.Null(await controller.GetAnalyticsKeyByIdAsync(mobile.Id));
            Assert.Equal(web.Id, Assert.Single(await controller.GetAnalyticsKeysAsync(license)).Id);
        }
    }
}
