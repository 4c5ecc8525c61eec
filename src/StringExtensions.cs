using Microsoft.Win32;

namespace TELTATRO.CloudKit
{
    public static class StringExtensions
    {
        /// <summary>
        /// get the default extension for the MIME type. If the MIME type is not valid or not found, return "invalid"
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        public static string GetDefaultExtension(this string mimeType)
        {
            // A null or unregistered MIME type leaves key null, so the chain falls through to
            // "invalid"; the key is disposed on return.
            using RegistryKey key = Registry.ClassesRoot.OpenSubKey(string.Format(@"MIME\Database\Content Type\{0}", mimeType), false);
            object value = key?.GetValue("Extension", null);
            return value?.ToString() ?? "invalid";
        }

        /// <summary>
        /// get the MIME type from the extension. If the extension is not found, return "unknown"
        /// </summary>
        /// <param name="extension"></param>
        /// <returns></returns>
        public static string GetMimeTypeFromExtension(this string extension)
        {
            // A null extension throws here before any registry lookup; "txt" and ".txt" both end
            // up looking up ".txt".
            if (!extension.StartsWith("."))
            {
                extension = "." + extension;
            }

            using RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension, false);
            // Returns "unknown" when the extension key or its Content Type value is absent.
            object value = key?.GetValue("Content Type", null);
            return value?.ToString() ?? "unknown";
        }
    }
}
