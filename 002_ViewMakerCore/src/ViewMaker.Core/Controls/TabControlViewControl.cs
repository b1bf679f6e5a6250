/*
 * Builds a WPF `TabControl` with one `TabItem` per child of the layout item, using the child's
 * `Caption` as the tab header. Panel children are placed directly in their tab, with alignment
 * settings carried over. Other children are wrapped in a `StackPanel`. The control's `DataContext`
 * is bound to the item's bind path, and the method returns a list holding only the `TabControl`
 * node.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Controls
{
    public class TabControlViewControl : ControlViewControl
    {
        public class Properties : ControlViewControl.Properties
        {
            public const string TabStripPlacement = "TabStripPlacement";
        }
        /// <summary>
        /// Nullable, so leaving it unset omits the `TabStripPlacement` attribute. The editor offers
        /// it as a combo box filled from `DockList`.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "DockList")]
        public LayoutDock? TabStripPlacement { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanAddChild
        {
            get
            {
                return true;
            }
        }
        [Browsable(false)]
        [XmlIgnore]
        public override bool CanOverrideWidth
        {
            get
            {
                return false;
            }
        }
        [Browsable(false)]
        [XmlIgnore]
        public override bool CanOverrideHeight
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true regardless of the current value, so `VerticalAlignment` is always reported
        /// as worth serializing for this control.
        /// </summary>
        public override bool ShouldSerializeVerticalAlignment()
        {
            return true;
        }

        public TabControlViewControl()
        {
            ControlType = ViewControlType.TabControl;
            IsPanel = true;
            StretchAlign();
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {

            var node = parent.CreateElement("TabControl");
            var items = node.AddElement("TabControl.Items");
            foreach (var item in Item.Children)
            {
                var tab = items.AddElement("TabItem");
                tab.SetAttribute("Header", item.Caption);
                // Panels go straight into the tab, taking their vertical and horizontal alignment
                // from the child's control settings.
                if (item.Element.IsPanel)
                {
                    foreach (var child in item.CreateXaml(tab))
                    {
                        if (item.Control.VerticalAlignment.HasValue)
                            child.SetAttribute("VerticalAlignment", item.Control.VerticalAlignment.ToString());
                        // An explicit horizontal alignment wins. Otherwise, a set `Width` forces
                        // `Left`, so the fixed-width panel is pinned to the left edge rather than
                        // left to the tab's default placement.
                        if (item.Control.HorizontalAlignment.HasValue)
                        {
                            child.SetAttribute("HorizontalAlignment", item.Control.HorizontalAlignment.ToString());
                        }
                        else if(item.Control.Width.HasValue)
                        {
                            child.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
                        }
                        tab.AppendChild(child);
                    }
                }
                else
                {
                    // A `TabItem` holds a single content element, and a non-panel child may
                    // produce several nodes, so they are gathered in a `StackPanel`.
                    var stackPanel = tab.AddElement("StackPanel");
                    foreach (var child in item.CreateXaml(stackPanel))
                    {
                        stackPanel.AppendChild(child);
                    }
                }
            }
            // The tabs bind relative to `Item.BindPath` through this `DataContext`.
            SetBindingAttribute(node, "DataContext", Item.BindPath);
            if (TabStripPlacement.HasValue)
                node.SetAttribute("TabStripPlacement", TabStripPlacement.ToString());
            ApplyBaseProperty(node);
            return new List<XamlNode>() { node };
        }
    }
}
