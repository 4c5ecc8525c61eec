// Stand-in for the MimeMapping NuGet package: hands on to System.Web.MimeMapping.
namespace MimeMapping
{
    public static class MimeUtility
    {
        public static string GetMimeMapping(string fileName) => global::System.Web.MimeMapping.GetMimeMapping(fileName);
    }
}
