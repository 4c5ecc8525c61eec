// Stand-in for the host editor's TELTATRO.CoreKit library: lists of urls and strings.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TELTATRO.CoreKit
{
    public class UrlList : List<Url>
    {
        public UrlList()
        {
        }

        public UrlList(IEnumerable<Url> urls) : base(urls)
        {
        }

        public void AddUnique(Url url)
        {
            if (!Contains(url))
            {
                Add(url);
            }
        }

        /// <summary>
        /// Removes the urls whose file name matches the pattern (case ignored).
        /// </summary>
        public void RemoveFilesByNameUsingRegex(string pattern)
        {
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            RemoveAll(url => regex.IsMatch(url.GetFileName()));
        }
    }

    public class UrlDictionary : Dictionary<Url, object>
    {
        public bool Contains(Url url) => url != null && ContainsKey(url);
    }

    /// <summary>
    /// A list of strings, built from ';'-separated text.
    /// </summary>
    public class StringList : List<string>
    {
        public StringList()
        {
        }

        public StringList(string text) : base((text ?? string.Empty).Split(';').Select(s => s.Trim()).Where(s => s.Length > 0))
        {
        }
    }
}
