namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// Outcome of a dialog: null Success means it was closed without an answer.
    /// </summary>
    public class DialogServiceResult<T>
    {
        public bool? Success { get; set; }

        public T Value { get; set; }
    }
}
