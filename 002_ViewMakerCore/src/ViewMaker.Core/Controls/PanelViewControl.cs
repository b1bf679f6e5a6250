/*
 * Builds the XAML shared by the panel controls. A derived panel first calls CreatePanel, which
 * creates the panel element and attaches any load and unload behaviors. When FontSize or
 * Foreground is set, CreatePanel also wraps the panel in a ContentControl and keeps that wrapper
 * in Decoration. The panel then calls CreateHeaderControl for each child layout item; it builds
 * the child's nodes, joins header and control into a small grid when needed, and applies margin
 * and alignment through SetItemAttribute. Decoration is state set by CreatePanel, so the caller
 * must return Decoration ?? panel. GetItemWidth gives children without their own Width the panel's
 * ItemWidth.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    /// <summary>
    /// Base of the panels (Grid, StackPanel, Canvas): places its children with their headers.
    /// Its HeaderPosition, HeaderWidth and ItemWidth are the defaults of its children.
    /// </summary>
    public abstract class PanelViewControl : HeaderViewControl
    {
        public new class Properties : HeaderViewControl.Properties
        {
            public const string ItemWidth = "ItemWidth";
            public const string ItemMargin = "ItemMargin";
            public const string LoadCommand = "LoadCommand";
            public const string UnloadCommand = "UnloadCommand";
        }

        [Display(Name = "Item Width", GroupName = LayoutGroup)]
        public int? ItemWidth { get; set; }

        [Display(Name = "Item Margin", GroupName = LayoutGroup)]
        public string ItemMargin { get; set; }

        /// <summary>
        /// The designer shows this as an editable combo box over Item.CommandList, so a name
        /// outside the list can be typed. A non-empty value makes CreatePanel attach a LoadBehavior
        /// that carries this command.
        /// </summary>
        [Display(GroupName = CommandGroup)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        public string LoadCommand { get; set; }

        [Display(GroupName = CommandGroup)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        public string UnloadCommand { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public override bool CanAddChild
        {
            get { return true; }
        }

        /// <summary>
        /// The element around the panel, when the panel needs one: a panel cannot carry its own FontSize and Foreground.
        /// </summary>
        protected XamlNode Decoration { get; private set; }

        /// <summary>
        /// These defaults come from the settings. A derived constructor runs after this one and can
        /// replace them, as StackPanelViewControl does for ItemWidth.
        /// </summary>
        protected PanelViewControl()
        {
            IsPanel = true;
            HeaderPosition = ViewMakerSettings.Instance.DefaultPanelHeaderPosition;
            ItemWidth = ViewMakerSettings.Instance.DefaultPanelItemWidth;
        }

        protected XamlNode CreatePanel(XamlNode parent, string name)
        {
            var panel = parent.CreateElement(name);
            // Decoration is reset on every call. Otherwise a panel that no longer has FontSize or
            // Foreground would still return the wrapper from an earlier CreateXaml.
            Decoration = null;
            if (FontSize.HasValue || !string.IsNullOrEmpty(Foreground))
            {
                // The panel is placed inside the wrapper, but the panel is what this method
                // returns. Children and behaviors therefore go on the panel, and the caller
                // returns the wrapper as the outer node.
                Decoration = parent.CreateElement("ContentControl");
                Decoration.SetAttribute("IsTabStop", "False");
                if (FontSize.HasValue) Decoration.SetAttribute("FontSize", FontSize.ToString());
                if (!string.IsNullOrEmpty(Foreground)) Decoration.SetAttribute("Foreground", Foreground);
                Decoration.AppendChild(panel);
            }
            if (!string.IsNullOrEmpty(ViewMakerSettings.Instance.DefaultPanelMargin))
                panel.SetAttribute("Margin", ViewMakerSettings.Instance.DefaultPanelMargin);
            if (!string.IsNullOrEmpty(LoadCommand))
                AddBehavior(panel, "LoadBehavior", LoadCommand);
            if (!string.IsNullOrEmpty(UnloadCommand))
                AddBehavior(panel, "UnloadBehavior", UnloadCommand);
            return panel;
        }

        protected override void ApplyBaseProperty(XamlNode node)
        {
            // The base properties are applied first. Then null is passed for FontSize and
            // Foreground on the panel node, because CreatePanel already put those values on
            // Decoration.
            base.ApplyBaseProperty(node);
            node.SetAttribute("FontSize", null);
            node.SetAttribute("Foreground", null);
        }

        /// <summary>
        /// Creates a child with its header: a Left or Top header and the control stand together in a small grid
        /// (on a canvas a Flat one too); a Flat header and the control are returned apart.
        /// </summary>
        protected List<XamlNode> CreateHeaderControl(ViewLayoutItem child, XamlNode panel)
        {
            var nodes = child.CreateXaml(panel);
            var headerCtrl = child.Element as HeaderViewControl;
            // This is the index of the first node that SetItemAttribute handles. It becomes 1 when
            // the header stands apart, so the header node skips the item alignment and only gets
            // ItemMargin below.
            var first = 0;
            // Nested panels, hidden headers and empty results skip header handling, and all of
            // their nodes go to SetItemAttribute. Otherwise nodes[0] is taken to be the header.
            if (headerCtrl != null && !(headerCtrl is PanelViewControl) && nodes.Count > 0 &&
                headerCtrl.ActualHeaderPosition != LayoutHeaderPosition.Hidden)
            {
                var headerVAlign = headerCtrl.GetHeaderVerticalAlignment(headerCtrl);
                if (headerVAlign.HasValue) nodes[0].SetAttribute("VerticalAlignment", headerVAlign.ToString());
                // Composite controls, and every headed child of a canvas, come back as a single
                // grid node. For example, a Top header over a TextBox gives a two-row grid with
                // heights auto and *.
                if (headerCtrl.IsComposite || ControlType == ViewControlType.Canvas)
                {
                    nodes = new List<XamlNode>() { CreateComposite(panel, nodes, headerCtrl.ActualHeaderPosition == LayoutHeaderPosition.Top) };
                }
                else
                {
                    first = 1;
                    if (!string.IsNullOrEmpty(ItemMargin)) nodes[0].SetAttribute("Margin", ItemMargin);
                }
            }
            for (int i = first; i < nodes.Count; i++)
                SetItemAttribute(child, nodes[i]);
            return nodes;
        }

        /// <summary>
        /// A grid of the header and the control: the control takes the rest of the room unless it has its own size.
        /// </summary>
        XamlNode CreateComposite(XamlNode panel, List<XamlNode> nodes, bool isTop)
        {
            var grid = panel.CreateElement("Grid");
            var definitions = grid.AddElement(isTop ? "Grid.RowDefinitions" : "Grid.ColumnDefinitions");
            for (int i = 0; i < nodes.Count; i++)
            {
                // Only the last node can take the remaining room, and only when it has no size of
                // its own. Example with isTop false: a header plus a TextBox without Width gives
                // columns auto and *. With Width="100" on the TextBox, both columns are auto.
                var isRest = i == nodes.Count - 1 && !nodes[i].HasAttribute(isTop ? "Height" : "Width");
                definitions.AddElement(isTop ? "RowDefinition" : "ColumnDefinition")
                    .SetAttribute(isTop ? "Height" : "Width", isRest ? "*" : "auto");
                nodes[i].SetAttribute(isTop ? "Grid.Row" : "Grid.Column", i.ToString());
                grid.AppendChild(nodes[i]);
            }
            return grid;
        }

        protected virtual void SetItemAttribute(ViewLayoutItem targetItem, XamlNode targetXaml)
        {
            var ctrl = targetItem.Control;
            // A Margin that is already set is kept. This covers the ItemMargin given to a separate
            // header, or a margin the child set itself.
            if (!string.IsNullOrEmpty(ItemMargin) && !targetXaml.HasAttribute("Margin"))
                targetXaml.SetAttribute("Margin", ItemMargin);
            if (ctrl.VerticalAlignment.HasValue)
                targetXaml.SetAttribute("VerticalAlignment", ctrl.VerticalAlignment.ToString());
            // A node with no horizontal alignment of its own but with a Width is set to Left. In
            // WPF, a fixed-width element with the default Stretch alignment would sit centered.
            if (ctrl.HorizontalAlignment.HasValue)
                targetXaml.SetAttribute("HorizontalAlignment", ctrl.HorizontalAlignment.ToString());
            else if (targetXaml.HasAttribute("Width"))
                targetXaml.SetAttribute("HorizontalAlignment", LayoutHorizontalAlignment.Left.ToString());
        }

        /// <summary>
        /// The panel's own width is its Width; a child without one takes the panel's ItemWidth.
        /// </summary>
        public override int? GetItemWidth(ViewControl ctrl)
        {
            // Example with ItemWidth 200: a child with no Width whose CanOverrideWidth is true
            // gets 200. A child with Width 80, or with CanOverrideWidth false, is left to the base
            // method.
            if (ctrl == this) return Width;
            if (!ctrl.Width.HasValue && ctrl.CanOverrideWidth && ItemWidth.HasValue) return ItemWidth;
            return base.GetItemWidth(ctrl);
        }

        internal override void CopyFrom(ViewElement source)
        {
            // The panel fields are copied only when source is also a panel; otherwise they keep
            // their current values.
            base.CopyFrom(source);
            var panel = source as PanelViewControl;
            if (panel != null)
            {
                ItemWidth = panel.ItemWidth;
                ItemMargin = panel.ItemMargin;
                LoadCommand = panel.LoadCommand;
                UnloadCommand = panel.UnloadCommand;
            }
        }
    }
}
