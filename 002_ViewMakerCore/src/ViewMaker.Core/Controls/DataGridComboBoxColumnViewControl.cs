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

        public class Properties : ViewControl.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
        }

        public override System.Collections.Generic.List<XamlNode> CreateXaml (XamlNode parent)
        {
			System.Collections.Generic.List<XamlNode> nl = new System.Collections.Generic.List<XamlNode>();
            var n = parent.CreateElement ("DataGridComboBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                if (SelectedValuePath != null)
                {
                    n.SetAttribute("SelectedValuePath", SelectedValuePath);
                    SetBindingAttribute(n, "SelectedValueBinding", Item.BindPath, Item.IsOneWay);
                }
                else
                {
                    SetBindingAttribute(n, "SelectedItemBinding", Item.BindPath, Item.IsOneWay);
                }
                if (DisplayMemberPath != null)
                    n.SetAttribute("DisplayMemberPath", DisplayMemberPath);

            }
            if(this.ItemsSource!=null)
            {
                AddGridComboBoxStyle(n,"DataGridComboBoxColumn.ElementStyle");
                AddGridComboBoxStyle(n, "DataGridComboBoxColumn.EditingElementStyle");
            }
			ApplyBaseProperty (n);
			nl.Add (n);
            return nl;
        }

        void AddGridComboBoxStyle(XamlNode col, string type)
        {
            var n1 = col.AddElement(type);
            var style = n1.AddElement("Style");
            style.SetAttribute("TargetType", "ComboBox");
            var style2 = style.AddElement("Setter");
            style2.SetAttribute("Property", "ItemsSource");
            style2.SetAttribute("Value", "{Binding Path=" + this.ItemsSource + "}");
        }
    }
}
