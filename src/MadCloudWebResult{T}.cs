/*
 * Adds a typed Result to MadCloudWebResult; because it derives from MadCloudWebResult rather than
 * MadCloudResult<T>, this Result is a separate property.
 */
namespace TELTATRO.CloudKit
{
    using System.Collections.Generic;
    using System.Net;

    public class MadCloudWebResult<T> : MadCloudWebResult
        where T : class
    {
        public MadCloudWebResult()
        {
        }

        public MadCloudWebResult(HttpStatusCode httpStatusCode)
            : base(httpStatusCode)
        {
        }

        public MadCloudWebResult(IEnumerable<string> errors, HttpStatusCode httpStatusCode)
            : base(errors, httpStatusCode)
        {
        }

        public MadCloudWebResult(string error, HttpStatusCode httpStatusCode) : base(error, httpStatusCode)
        {
        }

        /// <summary>
        /// No constructor sets it; callers assign Result after construction.
        /// </summary>
        public T Result { get; set; }
    }
}
