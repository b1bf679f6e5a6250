/*
 * Describes a data grid layout element and turns it into a WPF `DataGrid` element in XAML. The
 * grid's columns come from the layout item's children, and `ItemsSource` is bound to the item's
 * bind path. A `SelectedItem` binding and a double-click command behavior are added only when
 * those properties are set. `CreateXaml` returns the base class's nodes first, with the finished
 * grid node appended last.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Controls
{
    public class DataGridViewControl : HeaderViewControl
    {
        /// <summary>
        /// Property names as string constants, extending the header control's names so code can
        /// refer to these three properties without literals.
        /// </summary>
        public class Properties : HeaderViewControl.Properties
        {
            public const string SelectedItem = "SelectedItem";
            public const string IsReadOnly = "IsReadOnly";
            public const string DoubleClickCommand = "DoubleClickCommand";
        }

        public string SelectedItem
        {
            get; set;
        }
        [DefaultValue(false)]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The editor shows this as an editable combo box filled from `Item.CommandList` under the
        /// command group, so a command name can be picked or typed.
        /// </summary>
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        [Display(GroupName=CommandGroup)]
        [View(ViewControlType.ComboBox)]
        public string DoubleClickCommand
        {
            get; set;

        }

        /// <summary>
        /// Children can be added because they become the grid's columns.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public override bool CanAddChild
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Width is not overridable here; the constructor stretches the grid instead.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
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
        /// Marks the element as a panel and as a data-grid item, hides its header, and stretches it
        /// to fill its container.
        /// </summary>
        public DataGridViewControl()
        {
            ControlType = ViewControlType.DataGrid;
            IsPanel = true;
            IsDataGridItem = true;
            HeaderPosition = LayoutHeaderPosition.Hidden;
            StretchAlign();
        }
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var result = base.CreateXaml(parent);
            var node = parent.CreateElement("DataGrid");
            // Column auto-generation is turned off unless the user already supplied it through
            // `AdditionalProperty`, so by default only the children define columns.
            if (!AdditionalProperty.ContainsKey("AutoGenerateColumns"))
                node.SetAttribute("AutoGenerateColumns", "false");
            // The `IsReadOnly` attribute is written only when true. After this, `ItemsSource` is
            // bound to `Item.BindPath`, and `SelectedItem` is bound only when it is non-null.
            if (IsReadOnly)
                node.SetAttribute("IsReadOnly", IsReadOnly.ToString());
            //ItemsSource
            SetBindingAttribute(node, "ItemsSource", Item.BindPath);
            // SelectedItem
            if (SelectedItem != null)
                SetBindingAttribute(node, "SelectedItem", SelectedItem, false);

            // The columns element is created before the children are visited so that each child's
            // column node can be appended to it.
            var cols = node.AddElement("DataGrid.Columns");
            // A non-empty command name attaches the double-click behavior, which runs that command
            // for the double-clicked row.
            if (!string.IsNullOrEmpty(DoubleClickCommand))
                AddBehavior(node, "DataGridDoubleClickBehavior", DoubleClickCommand);
            // Each child renders with the grid as its parent. Only nodes from children flagged
            // `IsDataGridItem`, or from `Literal` controls, are kept as columns; nodes from any
            // other child are dropped.
            foreach (var item in Item.Children)
            {
                foreach (var xamlNode in item.CreateXaml(node))
                {
                    if (item.Element.IsDataGridItem || item.ControlType == ViewControlType.Literal)
                    {
                        cols.AppendChild(xamlNode);                        
                    }
                }
            }
            // Base properties are applied after the content is built, and the grid is then added
            // after the nodes returned by `base.CreateXaml`.
            ApplyBaseProperty(node);
            result.Add(node);
            return result;
        }
    }
}
