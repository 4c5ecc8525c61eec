// A stand-in for the cloud REST API (server), not the real service: reviews of project files and
// output analytics keys.
namespace TELTATRO.CloudServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public partial class CloudApiServer
    {
        private static readonly string[] ReviewStatuses = { "InReview", "Completed" };

        /// <summary>
        /// One review per path, each for all the reviewers given.
        /// </summary>
        private Reply CreateReviewPackage(Call c)
        {
            var sent = c.Sent;
            if (!mProjects.TryGetValue(c.Int("pid"), out var p) || p.LicenseId != c.Int("id"))
            {
                return NotFound("Project");
            }

            if (sent.Paths == null || sent.Paths.Count == 0)
            {
                return Error(400, "At least one path is required.");
            }

            var packageId = NextId();
            var reviews = sent.Paths.Select(path => new Review
            {
                Id = NextId(), PackageId = packageId, LicenseId = p.LicenseId, ProjectId = p.Id, Name = sent.Name, Description = sent.Description,
                Path = path, BranchName = sent.BranchName, TocPath = sent.TocPath, AuthorId = c.User.Id, CreatedOn = DateTime.UtcNow,
                Reviewers = (sent.Reviewers ?? new List<string>()).Select(r => new Reviewer { UserId = r }).ToList()
            }).ToList();
            reviews.ForEach(r => mReviews[r.Id] = r);
            return Wrap(reviews);
        }

        /// <summary>
        /// The license's reviews filtered by the query: statuses[i], reviewerStatus, projectId,
        /// path, isAuthor (started by the caller), isReviewer (the caller reviews it); paged.
        /// </summary>
        private Reply GetReviews(Call c)
        {
            var q = c.Query;
            var statuses = q.AllKeys.Where(k => k != null && k.StartsWith("statuses[", StringComparison.OrdinalIgnoreCase)).Select(k => int.Parse(q[k])).ToList();
            var reviewerStatus = q["reviewerStatus"] == null ? (int?)null : int.Parse(q["reviewerStatus"]);
            var projectId = q["projectId"] == null ? (int?)null : int.Parse(q["projectId"]);
            var isAuthor = bool.Parse(q["isAuthor"] ?? "False");
            var isReviewer = bool.Parse(q["isReviewer"] ?? "False");
            var found = mReviews.Values.Where(r => r.LicenseId == c.Int("id")
                && (statuses.Count == 0 || statuses.Contains(r.Status))
                && (projectId == null || r.ProjectId == projectId)
                && (q["path"] == null || string.Equals(r.Path, q["path"], StringComparison.OrdinalIgnoreCase))
                && (!isAuthor || r.AuthorId == c.User.Id)
                && (!isReviewer && reviewerStatus == null || r.Reviewers.Any(v => (!isReviewer || IsUser(v.UserId, c.User)) && (reviewerStatus == null || v.Status == reviewerStatus))))
                .OrderBy(r => r.Id).ToList();
            var page = Page(c, found, out var last);
            return Json(new { Reviews = page, AllPagesLoaded = last, TotalCount = found.Count });
        }

        private Reply UpdateReviewStatus(Call c)
        {
            var status = Array.FindIndex(ReviewStatuses, n => n.Equals(c["status"], StringComparison.OrdinalIgnoreCase));
            if (!mReviews.TryGetValue(c.Int("id"), out var r))
            {
                return NotFound("Review");
            }

            if (status < 0)
            {
                return Error(400, "Unknown status " + c["status"]);
            }

            r.Status = status;
            return Json(r);
        }

        private Reply CloseReview(Call c)
        {
            if (!mReviews.TryGetValue(c.Int("id"), out var r))
            {
                return NotFound("Review");
            }

            r.Status = 1;
            return Json(null);
        }

        /// <summary>
        /// The reviewed file's text, as a JSON string.
        /// </summary>
        private Reply DownloadReview(Call c)
        {
            var bytes = mReviews.TryGetValue(c.Int("id"), out var r) ? ReviewFile(r) : null;
            return bytes == null ? NotFound("Review file") : Json(Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// The reviewed file from the project's repository, GitLab style (base64 content).
        /// </summary>
        private Reply CollabFile(Call c)
        {
            var bytes = mReviews.TryGetValue(int.Parse(c.Query["id"] ?? ""), out var r) ? ReviewFile(r) : null;
            if (bytes == null)
            {
                return NotFound("Review file");
            }

            var path = r.Path.Replace('\\', '/');
            return Wrap(new
            {
                file_name = path.Substring(path.LastIndexOf('/') + 1), file_path = path, size = bytes.Length, encoding = "base64",
                content = Convert.ToBase64String(bytes), @ref = ReviewBranch(r)
            });
        }

        private byte[] ReviewFile(Review r) => mProjects.TryGetValue(r.ProjectId, out var p) ? Git.ReadFile(p.Repo, ReviewBranch(r), r.Path) : null;

        private static string ReviewBranch(Review r) => string.IsNullOrEmpty(r.BranchName) ? "master" : r.BranchName;

        /// <summary>
        /// Reviewers may be named by user id or user name.
        /// </summary>
        private static bool IsUser(string who, CloudUser user) => who == user.Id || user.UserName.Equals(who, StringComparison.OrdinalIgnoreCase);

        private Reply CreateKey(Call c)
        {
            var sent = c.Sent;
            if (string.IsNullOrWhiteSpace(sent.Name))
            {
                return Error(400, "A name is required.");
            }

            if (!mLicenses.ContainsKey(sent.LicenseId))
            {
                return NotFound("License");
            }

            var key = new AnalyticsKey
            {
                Id = NextId(), LicenseId = sent.LicenseId, Name = sent.Name, Description = sent.Description, OutputKey = Guid.NewGuid(), CreatedOn = DateTime.UtcNow
            };
            mKeys[key.Id] = key;
            return Json(key);
        }

        private Reply UpdateKey(Call c)
        {
            var sent = c.Sent;
            if (!mKeys.TryGetValue(sent.Id, out var key))
            {
                return NotFound("Key");
            }

            if (string.IsNullOrWhiteSpace(sent.Name))
            {
                return Error(400, "A name is required.");
            }

            key.Name = sent.Name;
            key.Description = sent.Description;
            return Json(key);
        }

        private Reply LicenseKeys(Call c)
        {
            var lid = c.Int("id");
            if (!mLicenses.ContainsKey(lid))
            {
                return NotFound("License");
            }

            var all = mKeys.Values.Where(k => k.LicenseId == lid).OrderBy(k => k.Id).ToList();
            var items = Page(c, all, out var last);
            var next = last ? null : $"http://{c.Request.Headers["Host"]}/api/OutputAnalytics/Key/allBylicense/{lid}?page={int.Parse(c.Query["page"] ?? "0") + 1}&perPage={c.Query["perPage"] ?? "20"}";
            return Wrap(new { Items = items, Count = all.Count, NextPageLink = next });
        }

        private Reply KeyById(Call c) => mKeys.TryGetValue(c.Int("id"), out var key) ? Json(key) : NotFound("Key");

        private Reply KeyByOutputKey(Call c)
        {
            var outputKey = Guid.Parse(c["key"]);
            var key = mKeys.Values.FirstOrDefault(k => k.OutputKey == outputKey);
            return key == null ? NotFound("Key") : Json(key);
        }

        private Reply DeleteKey(Call c) => mKeys.Remove(c.Int("id")) ? Done() : NotFound("Key");

        private sealed class Review
        {
            public int Id { get; set; }
            public int PackageId { get; set; }
            public int LicenseId { get; set; }
            public int ProjectId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Path { get; set; }
            public string BranchName { get; set; }
            public string TocPath { get; set; }
            public string AuthorId { get; set; }
            public int Status { get; set; }
            public DateTime CreatedOn { get; set; }
            public List<Reviewer> Reviewers { get; set; }
        }

        private sealed class Reviewer
        {
            public string UserId { get; set; }
            public int Status { get; set; }
        }

        private sealed class AnalyticsKey
        {
            public int Id { get; set; }
            public int LicenseId { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public Guid OutputKey { get; set; }
            public DateTime CreatedOn { get; set; }
        }
    }
}
