namespace TELTATRO.CloudApiKit.Models.Build
{
    /// <summary>
    /// Reply to an upload progress report: whether the build was stopped online.
    /// </summary>
    public class BuildProgressResponseModel
    {
        public bool IsCanceled { get; set; }

        public bool IsAborted { get; set; }

        public string CanceledByUserName { get; set; }
    }
}
