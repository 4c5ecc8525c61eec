/*
 * Adds an HTTP status code to MadCloudResult, with the same error rules.
 */
namespace TELTATRO.CloudKit
{
    using System.Collections.Generic;
    using System.Net;

    public class MadCloudWebResult : MadCloudResult
    {
        public HttpStatusCode HttpStatusCode { get; set; }

        /// <summary>
        /// Leaves the status at 0, the enum default.
        /// </summary>
        public MadCloudWebResult()
        {
        }

        /// <summary>
        /// Sets no errors, so Succeeded is true even for an error status such as 500.
        /// </summary>
        public MadCloudWebResult(HttpStatusCode httpStatusCode)
        {
            this.HttpStatusCode = httpStatusCode;
        }

        public MadCloudWebResult(IEnumerable<string> errors, HttpStatusCode httpStatusCode)
            : base(errors)
        {
            this.HttpStatusCode = httpStatusCode;
        }

        public MadCloudWebResult(string error, HttpStatusCode httpStatusCode)
            : base(error)
        {
            this.HttpStatusCode = httpStatusCode;
        }
    }
}
