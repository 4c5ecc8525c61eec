using System.Net.Http;

namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// Makes the HTTP clients the cloud client sends its requests with.
    /// </summary>
    public interface IHttpClientFactory
    {
        HttpClient CreateClient(string url);

        HttpClient GetClient(string url);
    }
}
