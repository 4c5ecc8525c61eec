using System.Collections.Generic;

namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// One page of reviews; AllPagesLoaded ends the paging.
    /// </summary>
    public class ReviewsPageModel
    {
        public IEnumerable<ReviewFileModel> Reviews { get; set; }

        public bool AllPagesLoaded { get; set; }
    }
}
