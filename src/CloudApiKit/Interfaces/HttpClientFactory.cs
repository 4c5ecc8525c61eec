using System;
using System.Net.Http;

namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// Gives a new client whose base address is the url, so relative paths resolve against it.
    /// </summary>
    public class HttpClientFactory : IHttpClientFactory
    {
        public HttpClient CreateClient(string url)
        {
            return new HttpClient { BaseAddress = new Uri(url) };
        }

        public HttpClient GetClient(string url)
        {
            return CreateClient(url);
        }
    }
}
