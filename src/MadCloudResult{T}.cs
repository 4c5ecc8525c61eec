/*
 * Adds a typed Result to MadCloudResult; the data constructor sets no errors, so Succeeded is
 * true.
 */
namespace TELTATRO.CloudKit
{
    using System.Collections.Generic;

    public class MadCloudResult<T> : MadCloudResult
        where T : class
    {
        public MadCloudResult()
        {
        }

        public MadCloudResult(T data)
        {
            this.Result = data;
        }

        public MadCloudResult(IEnumerable<string> errors)
            : base(errors)
        {
        }

        /// <summary>
        /// Produces a single-entry error list.
        /// </summary>
        public MadCloudResult(string error)
            : base(error)
        {
        }

        public T Result { get; set; }
    }
}
