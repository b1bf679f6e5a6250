/*
 * Builds a WPF DataGridComboBoxColumn for a view item. In the designer, ItemsSource is chosen from
 * the item's bindable paths. SelectedValuePath and DisplayMemberPath are chosen from child paths
 * of that source, so setting ItemsSource also raises a change for SelectedValueList. CreateXaml
 * binds the item through SelectedValueBinding when a value path is set and through
 * SelectedItemBinding otherwise. It then adds display and editing styles that bind each ComboBox's
 * ItemsSource to the chosen path.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
namespace ViewMaker.Core.Controls
{
    public class DataGridComboBoxColumnViewControl : DataGridColumnViewControl
    {
        string _itemSource;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ItemsSourceList")]
        [ViewProperty("IsEditable", true)]
        public string ItemsSource {
            get { 
                return _itemSource;
            }
            set { 
                _itemSource = value;
                OnPropertyChanged("ItemsSource");
                // SelectedValueList is derived from ItemsSource, so anything bound to it must
                // refresh whenever the source path changes.
                OnPropertyChanged("SelectedValueList");
            }
        }
        string _selectedValuePath;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [ViewProperty("IsEditable", true)]
        public string SelectedValuePath {
            get { return _selectedValuePath; }
            set { _selectedValuePath = value; }
        }
        string _displayMemberPath;
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [ViewProperty("IsEditable", true)]
        public string DisplayMemberPath {
            get { return _displayMemberPath; }
            set { _displayMemberPath = value; }
        }


        /// <summary>
        /// Computed lists that feed the designer's combo boxes; they are left out of XML
        /// serialization and hidden from property browsing.
        /// </summary>
        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> ItemsSourceList {
            get {             
                return Item.BindablePathList;
            }
        }

        [XmlIgnore]
        [System.ComponentModel.Browsable(false)]
        public ObservableCollection<string> SelectedValueList {
            get {
                // With no source chosen there is no parent path to list children of, so the result
                // is null rather than an empty list.
                if (ItemsSource == null)
                    return null;
                return Item.CreateChildBindablePath (ItemsSource);
            }
        }
        public DataGridComboBoxColumnViewControl()
        {
            base.ControlType = ViewControlType.DataGridComboBoxColumn;
            base.IsDataGridItem = true;
        }

        /// <summary>
        /// Property-name constants that extend the base list and match the public property names
        /// above.
        /// </summary>
        public class Properties : ViewControl.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
        }

        public override List<XamlNode> CreateXaml (XamlNode parent)
        {
			List<XamlNode> results = new List<XamlNode>();
            var column = parent.CreateElement ("DataGridComboBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                // With a value path, the bound property holds a key: for example,
                // SelectedValuePath "Id" writes the selected item's Id to BindPath. Without a
                // value path, the whole selected item is bound.
                if (SelectedValuePath != null)
                {
                    column.SetAttribute("SelectedValuePath", SelectedValuePath);
                    SetBindingAttribute(column, "SelectedValueBinding", Item.BindPath, Item.IsOneWay);
                }
                else
                {
                    SetBindingAttribute(column, "SelectedItemBinding", Item.BindPath, Item.IsOneWay);
                }
                if (DisplayMemberPath != null)
                    column.SetAttribute("DisplayMemberPath", DisplayMemberPath);

            }
            // The items are supplied through a Style setter on both the display and editing
            // ComboBoxes, not as a column attribute. For example, ItemsSource "Customers" yields
            // Value="{Binding Path=Customers}".
            if(this.ItemsSource!=null)
            {
                AddGridComboBoxStyle(column,"DataGridComboBoxColumn.ElementStyle");
                AddGridComboBoxStyle(column, "DataGridComboBoxColumn.EditingElementStyle");
            }
			ApplyBaseProperty (column);
			results.Add (column);
            return results;
        }

        /// <summary>
        /// Appends a property element such as DataGridComboBoxColumn.ElementStyle that holds a
        /// Style targeting ComboBox, with a single setter for ItemsSource.
        /// </summary>
        void AddGridComboBoxStyle(XamlNode col, string type)
        {
            var styleProperty = col.AddElement(type);
            var style = styleProperty.AddElement("Style");
            style.SetAttribute("TargetType", "ComboBox");
            var setter = style.AddElement("Setter");
            setter.SetAttribute("Property", "ItemsSource");
            setter.SetAttribute("Value", "{Binding Path=" + this.ItemsSource + "}");
        }
    }
}
