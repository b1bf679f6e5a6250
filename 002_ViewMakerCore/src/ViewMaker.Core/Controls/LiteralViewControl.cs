/*
 * Lets a layout element emit hand-written XAML: the `Literal` string is parsed into an element,
 * and each child's XAML is appended inside it. When `Literal` is null or empty, only the base
 * class's nodes are returned and the children are not rendered at all.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    public class LiteralViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            public const string Literal = "Literal";
        }
        /// <summary>
        /// The editor shows this as a multiline text box 100 units high, for entering XAML markup.
        /// </summary>
        [ViewProperty("Height", 100)]
        [ViewProperty("IsMultiline", true)]
        public string Literal
        {
            get;
            set;
        }
        [XmlIgnore]
        [Browsable(false)]
        public override bool CanAddChild
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Marked as a panel so it is treated as a container for its children.
        /// </summary>
        public LiteralViewControl()
        {
            ControlType = ViewControlType.Literal;
            IsPanel = true;
        }
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var result = base.CreateXaml(parent);
            if (!string.IsNullOrEmpty(Literal))
            {
                // The parsed markup becomes the parent that the children render into, so they
                // appear nested inside it.
                var node = parent.ParseElement(Literal);
                foreach (var item in Item.Children)
                {
                    foreach (var xamlNode in item.CreateXaml(node))
                    {
                        node.AppendChild(xamlNode);
                    }
                }
                ApplyBaseProperty(node);
                result.Add(node);
            }
            return result;
        }
    }
}
