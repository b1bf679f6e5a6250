/*
 * Builds the WPF markup for a list control whose items are drawn from the layout item's children,
 * optionally wrapped in a ScrollViewer. The constructor sets the defaults: a hidden header, not a
 * panel, and a column span of zero. CreateXaml adds the control after whatever nodes the base
 * header class produces. Width and height lookups answer for this control itself and otherwise
 * defer to the parent item's element when it implements IItemPropProvider, giving null when it
 * does not.
 */
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// ItemsControl要素ビューコントロール
    /// </summary>
    public class ItemsControlViewControl : HeaderViewControl
    {
        public class Properties : HeaderViewControl.Properties
        {
            /// <summary>
            /// スクロールビューワの有無
            /// </summary>
            public const string HasScrollViewer = "HasScrollViewer";
        }

        /// <summary>
        /// スクロールビューワの有無
        /// </summary>
        public bool HasScrollViewer { get; set; }

        public ItemsControlViewControl()
        {
            ControlType = ViewControlType.ItemsControl;
            IsPanel = false;
            HeaderPosition = LayoutHeaderPosition.Hidden;
            ColumnSpan = 0;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            // Nodes from the base class come first in the list, and the control is appended last,
            // so it follows them in the output.
            var results = base.CreateXaml(parent);
            XamlNode control;
            XamlNode content;
            if (HasScrollViewer)
            {
                // With a scroll viewer, the outer node is the ScrollViewer and the binding and
                // template go on the inner ItemsControl, while ApplyBaseProperty below still
                // targets the outer node.
                control = parent.CreateElement("ScrollViewer");
                content = control.AddElement("ItemsControl");
            }
            else
            {
                control = parent.CreateElement("ItemsControl");
                content = control;
            }
            SetBindingAttribute(content, "ItemsSource", Item.BindPath, true);
            if (Item.Children.Count > 0)
            {
                // The chained calls nest ItemTemplate, DataTemplate and StackPanel, so every
                // child's nodes stack inside one panel per rendered item.
                var itemTemplate = content.AddElement("ItemsControl.ItemTemplate").AddElement("DataTemplate").AddElement("StackPanel");
                foreach (var i in Item.Children)
                {
                    // Each child builds its nodes against the template panel, and those nodes are
                    // appended here one by one.
                    foreach (var j in i.CreateXaml(itemTemplate))
                    {
                        itemTemplate.AppendChild(j);
                    }
                }
            }
            ApplyBaseProperty(control);
            results.Add(control);
            return results;
        }
        public override int? GetItemWidth(ViewControl ctrl)
        {
            // When asked about itself it returns its own Width; for any other control it defers to
            // the parent's provider.
            if (ctrl == this) return Width;
            if (Item.Parent != null)
            {
                var provider = Item.Parent.Element as IItemPropProvider;
                if (provider != null) return provider.GetItemWidth(ctrl);
            }
            return null;
        }
        public override int? GetItemHeight(ViewControl ctrl)
        {
            if (ctrl == this) return Height;
            if (Item.Parent != null)
            {
                var provider = Item.Parent.Element as IItemPropProvider;
                if (provider != null) return provider.GetItemHeight(ctrl);
            }
            return null;
        }

    }
}
