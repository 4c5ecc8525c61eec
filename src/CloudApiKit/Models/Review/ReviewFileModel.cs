namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// One file under review, keyed locally by its path.
    /// </summary>
    public class ReviewFileModel
    {
        public int Id { get; set; }

        public string Path { get; set; }

        public string BranchName { get; set; }
    }
}
