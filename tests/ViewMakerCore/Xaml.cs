/*
 * Helpers for the XAML tests. They render a layout item, find child elements and attributes by
 * local name regardless of namespace, and add a child item with an optional bind path.
 */
using System.Linq;
using System.Xml.Linq;
using ViewMaker.Core;

namespace Tests.ViewMakerCore
{
    /// <summary>
    /// The XAML of a layout item, as the editor's "current XAML" command makes it.
    /// </summary>
    static class Xaml
    {
        public static XElement Of(ViewLayoutItem item)
        {
            // Renders into a throwaway Temp node; Single fails unless exactly one top-level node
            // comes out.
            return XElement.Parse(item.CreateXaml(XamlNode.LoadXaml("<Temp/>")).Single().GetXamlCode());
        }

        public static XElement Child(this XElement parent, string localName, int index = 0)
        {
            // ElementAt throws when there are too few matches, so a missing element fails the
            // test.
            return parent.Elements().Where(x => x.Name.LocalName == localName).ElementAt(index);
        }

        public static string Attr(this XElement element, string name)
        {
            var attribute = element.Attributes().FirstOrDefault(x => x.Name.LocalName == name);
            return attribute == null ? null : attribute.Value;
        }

        public static ViewLayoutItem Add(this ViewLayoutItem parent, string name, ViewControlType type, string bindPath = null)
        {
            return parent.AddChild(new ViewLayoutItem(null, name, type, bindPath));
        }
    }
}
