/*
 * A settable request body with no logic. CreateReviewPackageByLicense takes the same paths,
 * reviewers, branch, name, description and TOC path as separate parameters.
 */
using System.Collections.Generic;

namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// Request body that sends files to reviewers.
    /// </summary>
    public class CreateReviewPackageModel
    {
        public List<string> Paths { get; set; }

        public List<string> Reviewers { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string BranchName { get; set; }

        public int FeatureSetVersion { get; set; }

        public string TocPath { get; set; }
    }
}
