/*
 * A generic holder that pairs an HTTP status code with a typed response body.
 */
using System.Net;

namespace TELTATRO.CloudKit
{
    public class MadCloudResponse<T>
    {
        public HttpStatusCode StatusCode { get; set; }

        public T Content { get; set; }
    }
}
