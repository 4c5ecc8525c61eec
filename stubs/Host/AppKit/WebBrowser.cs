// Stand-in for the host editor's TELTATRO.AppKit.WebBrowser library: the embedded browser's provider.
using System.Threading.Tasks;

namespace TELTATRO.AppKit.WebBrowser
{
    public enum BrowserType
    {
        InMemory
    }

    public interface IWebBrowser
    {
        Task DeleteAllCookiesAsync();
    }

    /// <summary>
    /// Makes browsers; Shared stays null when the host has no browser.
    /// </summary>
    public abstract class WebBrowserProvider
    {
        public static WebBrowserProvider Shared { get; set; }

        public abstract IWebBrowser CreateWebBrowser(BrowserType type);
    }
}
