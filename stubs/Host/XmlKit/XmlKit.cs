// Stand-in for the host editor's TELTATRO.XmlKit library: variables in text.
using System;
using System.Text.RegularExpressions;
using System.Xml;
using TELTATRO.CoreKit;

namespace TELTATRO.XmlKit
{
    public interface IVariableSource
    {
    }

    public class VariableDefinition
    {
        public VariableDefinition(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }
    }

    public static class VariableTextParser
    {
        private static readonly Regex smVariable = new Regex(@"\[%=\s*([^%\]]+?)\s*%\]");

        /// <summary>
        /// Replaces each [%=Scope.Name%] with the value the lookup gives; variables it does not
        /// know stay as written. The url and node are not used here.
        /// </summary>
        public static string ProcessVariableText(string text, IVariableSource source, Func<string, IVariableSource, VariableDefinition> lookup, IUrl url, XmlNode node)
        {
            return text == null ? null : smVariable.Replace(text, match => lookup(match.Groups[1].Value, source)?.Value ?? match.Value);
        }
    }

    public static class VariableFormatter
    {
        /// <summary>
        /// "Scope.Name" gives scope "Scope" and local name "Name"; without a dot the scope is empty.
        /// </summary>
        public static void SplitLongVariable(string longName, out string scope, out string localName)
        {
            var dot = longName.IndexOf('.');
            scope = dot < 0 ? string.Empty : longName.Substring(0, dot);
            localName = longName.Substring(dot + 1);
        }

        public static string FormatLongVariable(string scope, string localName) => string.IsNullOrEmpty(scope) ? localName : scope + "." + localName;
    }
}
