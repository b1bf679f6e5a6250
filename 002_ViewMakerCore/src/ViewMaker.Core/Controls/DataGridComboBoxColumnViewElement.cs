/*
 * Describes a DataGrid combo-box column whose selection binds to the item's path and whose
 * drop-down list comes from a second binding path. ItemsSource, SelectedValuePath and
 * DisplayMemberPath are edited through combo boxes whose choices come from ItemsSourceList and
 * SelectedValueList, which the ViewProperty attributes name. CreateXaml turns these settings into
 * a DataGridComboBoxColumn element, and AddGridComboBoxStyle adds the styles that carry the list
 * binding.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls {
    public class DataGridComboBoxColumnViewElement : DataGridColumnViewElement {
        string _itemSource;

        public class Properties : DataGridColumnViewElement.Properties {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
        }

        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "ItemsSourceList")]
        [ViewProperty("IsEditable", true)]
        public string ItemsSource {
            get { return _itemSource; }
            set {
                _itemSource = value;
                OnPropertyChanged(Properties.ItemsSource);
                // SelectedValueList is computed from ItemsSource, so its change is raised too,
                // letting bound editors refresh the path choices for the new source.
                OnPropertyChanged("SelectedValueList");
            }
        }

        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        public string SelectedValuePath { get; set; }

        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        public string DisplayMemberPath { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<String> ItemsSourceList {
            get { return Item.BindablePathList; }
        }

        /// <summary>
        /// Hidden from the property grid and not serialized; it serves only as a choice list for
        /// the editor, rebuilt on each read from the current ItemsSource, and is null while
        /// ItemsSource is unset.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<String> SelectedValueList {
            get {
                if (ItemsSource == null)
                    return null;

                return Item.CreateChildBindablePath(ItemsSource);
            }
        }

        public DataGridComboBoxColumnViewElement()
            : base() {
            ControlType = ViewControlType.DataGridComboBoxColumn;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent) {
            var ret = new List<XamlNode>();

            var column = parent.CreateElement("DataGridComboBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath)) {
                // With a SelectedValuePath the bound property holds the chosen item's value at
                // that path; without one the whole selected item is bound.
                if (SelectedValuePath != null) {
                    column.SetAttribute(Properties.SelectedValuePath, SelectedValuePath);
                    SetBindingAttribute(
                        column, "SelectedValueBinding",
                        Item.BindPath, Item.IsOneWay);
                }
                else {
                    SetBindingAttribute(
                        column, "SelectedItemBinding",
                        Item.BindPath, Item.IsOneWay);
                }

                if (DisplayMemberPath != null)
                    column.SetAttribute(Properties.DisplayMemberPath, DisplayMemberPath);
            }

            // The list is set through element and editing styles on the cell's ComboBox, so the
            // binding resolves against each row's item; for example ItemsSource "Categories"
            // becomes Setter Value "{Binding Path=Categories}" in both styles.
            if (ItemsSource != null) {
                AddGridComboBoxStyle(
                    column,
                    "DataGridComboBoxColumn.ElementStyle");

                AddGridComboBoxStyle(
                    column,
                    "DataGridComboBoxColumn.EditingElementStyle");
            }

            ApplyBaseProperty(column);
            ret.Add(column);

            return ret;
        }

        void AddGridComboBoxStyle(XamlNode col, string type) {
            var cboStyleRes = col.AddElement(type);
            var cboStyle = cboStyleRes.AddElement("Style");
            cboStyle.SetAttribute("TargetType", "ComboBox");

            var setter = cboStyle.AddElement("Setter");
            setter.SetAttribute("Property", Properties.ItemsSource);
            setter.SetAttribute("Value", "{Binding Path=" + ItemsSource + "}");
        }
    }
}
