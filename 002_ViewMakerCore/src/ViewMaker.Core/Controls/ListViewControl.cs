/*
 * Base class for list-style layout elements. It holds the items-source path, the selected-value
 * and display-member paths, a fixed list of string items and a selection-changed command. The live
 * items sit in the ObservableCollection ItemsList. The string[] Items property copies them out and
 * in so they can be serialized, and EditItemsCommand edits ItemsList in a dialog.
 * SelectedValueList derives the candidate member paths from ItemsSource. Subclasses call
 * BindSelectedItem while building XAML, and CopyFrom duplicates these settings from another list
 * control.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
    public class ListViewControl : HeaderViewControl
    {
        #region Properties
        string _itemSource;
        [ViewProperty("ItemsSource", "BindablePathList")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        public string ItemsSource {
            get { return _itemSource; }
            // SelectedValueList is derived from ItemsSource, so its change is raised as well,
            // which refreshes the path choices for SelectedValuePath and DisplayMemberPath.
            set { _itemSource = value; OnPropertyChanged("ItemsSource"); OnPropertyChanged("SelectedValueList"); }
        }

        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [View(ViewControlType.ComboBox)]
        public virtual string SelectedValuePath { get; set; }
        [ViewProperty("ItemsSource", "SelectedValueList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        public virtual string DisplayMemberPath { get; set; }

        /// <summary>
        /// Items is the serializable form of ItemsList; the getter returns a new array copy on
        /// every call.
        /// </summary>
        [Browsable(false)]
        public string[] Items
        {
            get
            {
                if (ItemsList == null) return null;
                return ItemsList.ToArray();
            }
            set
            {
                // Null drops the collection entirely. Any other value refills the existing
                // collection in place, so anything already holding ItemsList sees the new items.
                if (value == null)
                {
                    ItemsList = null;
                }
                else
                {
                    ItemsList.Clear();
                    foreach (string s in value) ItemsList.Add(s);
                }
            }
        }

        [XmlIgnore]
        [ViewProperty("Command", "EditItemsCommand")]
        [Display(Name = "")]
        [View(ViewControlType.Hyperlink)]
        public virtual string EditItemsLink
        {
            // A fixed label shown as a hyperlink whose command is EditItemsCommand.
            get { return "Items"; }
        }


        string selectionChangedCommand;
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [View(ViewControlType.ComboBox)]
        [Display(Name = "SelectionChanged", GroupName = CommandGroup)]
        public string SelectionChangedCommand
        {
            get { return selectionChangedCommand; }
            set { selectionChangedCommand = value; }
        }


        [XmlIgnore]
        [Browsable(false)]
        public ICommand EditItemsCommand
        {
            get
            {
                // Each get creates a new command. The dialog receives ItemsList itself, so edits
                // made there change this control's items directly.
                return CreateCommand(() =>
                {
                    ViewUtil.ShowDialog(new ViewModels.StringListEditViewModel(ItemsList), true);
                });
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ObservableCollection<string> ItemsList { get; set; }

        [Browsable(false)]
        [XmlIgnore] 
        public ObservableCollection<string> SelectedValueList
        {
            get
            {
                // Without an ItemsSource there are no candidate paths. Otherwise Item works out
                // the child paths that can be bound under that source path.
                if (ItemsSource == null) return null;
                return Item.CreateChildBindablePath(ItemsSource);
            }
        }
        #endregion

        public class Properties : HeaderViewControl.Properties
        {
            public const string ItemsSource = "ItemsSource";
            public const string SelectedValuePath = "SelectedValuePath";
            public const string DisplayMemberPath = "DisplayMemberPath";
            public const string SelectionChangedCommand = "SelectionChangedCommand";
        }

        public ListViewControl()
        {
            // The collection starts empty rather than null, which the Items setter needs because
            // it calls Clear on it.
            this.ItemsList = new ObservableCollection<string>();
        }

        /// <summary>
        /// When a value path is set, the control binds SelectedValue and writes SelectedValuePath,
        /// for example SelectedValuePath="Id". Otherwise the whole selected object is bound through
        /// SelectedItem. In both cases the binding uses the item's path and one-way flag.
        /// </summary>
        protected void BindSelectedItem(XamlNode node)
        {
            if (SelectedValuePath != null)
            {
                this.SetBindingAttribute(node, "SelectedValue", Item.BindPath, Item.IsOneWay);
                node.SetAttribute("SelectedValuePath", SelectedValuePath);
            }
            else {
                this.SetBindingAttribute(node, "SelectedItem", Item.BindPath, Item.IsOneWay);
            }

            if (DisplayMemberPath != null)
                node.SetAttribute("DisplayMemberPath", DisplayMemberPath);
        }

        /// <summary>
        /// Items are serialized only when there is at least one; an empty list, like a null one, is
        /// left out.
        /// </summary>
        public virtual bool ShouldSerializeItems()
        {
            return Items != null && Items.Count() > 0;
        }

        /// <summary>
        /// Copies the list settings only when the source is also a ListViewControl. Items are
        /// copied through the Items property, so this control refills its own collection instead of
        /// sharing the source's collection.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            base.CopyFrom(source);
            ListViewControl listView = source as ListViewControl;
            if (listView != null)
            {
                this.ItemsSource = listView.ItemsSource;
                this.SelectedValuePath = listView.SelectedValuePath;
                this.DisplayMemberPath = listView.DisplayMemberPath;
                this.Items = listView.Items;
            }
        }
    }
}
