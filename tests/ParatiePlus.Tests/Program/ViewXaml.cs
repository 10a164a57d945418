using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ParatiePlus.Tests.Program
{
    /// <summary>
    /// WPF windows cannot be created here, so the view tests read a view's XAML (under ParatiePlus/src) instead.
    /// </summary>
    internal static class ViewXaml
    {
        public static readonly XNamespace Wpf = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";

        public static XDocument Load(string pathUnderSrc, [CallerFilePath] string here = "")
            => XDocument.Load(Path.Combine(Path.GetDirectoryName(here)!, "../../../ParatiePlus/src", pathUnderSrc));

        /// <summary>The element whose x:Name is <paramref name="name"/>.</summary>
        public static XElement Named(this XContainer xaml, string name)
            => xaml.Descendants().Single(e => (string)e.Attribute(X + "Name") == name);

        /// <summary>The paths of every binding under <paramref name="xaml"/>: markup extensions and Binding elements.</summary>
        public static ISet<string> BindingPaths(this XContainer xaml)
        {
            var paths = new HashSet<string>();
            foreach (var element in xaml.Descendants())
            {
                if (element.Name.LocalName == "Binding" && element.Attribute("Path") != null)
                    paths.Add((string)element.Attribute("Path"));
                foreach (var attribute in element.Attributes())
                    foreach (Match match in Regex.Matches(attribute.Value, @"\{Binding\s+(?:Path=)?([^\s,{}=]+)(?=[\s,}])"))
                        paths.Add(match.Groups[1].Value);
            }
            return paths;
        }

        /// <summary>The handler names attached to <paramref name="eventName"/> under <paramref name="xaml"/>, as
        /// attributes or event setters.</summary>
        public static ISet<string> Handlers(this XContainer xaml, string eventName)
            => xaml.Descendants().SelectMany(e => e.Attributes())
                .Where(a => a.Name.LocalName == eventName || a.Name.LocalName.EndsWith("." + eventName))
                .Select(a => a.Value)
                .Concat(xaml.Descendants(Wpf + "EventSetter")
                    .Where(e => ((string)e.Attribute("Event")).Split('.').Last() == eventName)
                    .Select(e => (string)e.Attribute("Handler")))
                .ToHashSet();
    }
}
