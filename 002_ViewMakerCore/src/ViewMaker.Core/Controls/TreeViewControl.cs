/*
 * Generates a WPF TreeView whose top level is bound to the item's bind path and whose nested
 * levels come from a HierarchicalDataTemplate. The other string properties are binding paths
 * relative to each tree node. Per-node state, font size and colours go into an ItemContainerStyle
 * for TreeViewItem. TreeViewItemBindableList supplies the editor's path choices from Item.BindPath
 * and is raised again whenever the item's BindPath changes, so the combo boxes stay in step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
	public class TreeViewControl : HeaderViewControl
	{
		string itemsSource;
		string displayMember;
		string isSelected;
		string isExpanded;
		string selectedObject;
		string selectedItemChangedCommand;
		
		[ViewProperty("ItemsSource", "TreeViewItemBindableList")]
		[ViewProperty("IsEditable", true)]
		[View(ViewControlType.ComboBox)]
		public string ItemsSource {
			get { return itemsSource; }
			set { itemsSource = value; }
		}		
		[ViewProperty("ItemsSource", "TreeViewItemBindableList")]
		[ViewProperty("IsEditable", true)]
		[View(ViewControlType.ComboBox)]
		public string DisplayMember {
			get { return displayMember; }
			set { displayMember = value; }
		}
		[ViewProperty("ItemsSource", "TreeViewItemBindableList")]
		[ViewProperty("IsEditable", true)]
		[ViewProperty("IsEnabled", "IsWpf")]
		[View(ViewControlType.ComboBox)]
		public string IsSelected {
			get { return isSelected; }
			set { isSelected = value; }
		}
		[ViewProperty("IsEditable", true)]
		[ViewProperty("ItemsSource", "TreeViewItemBindableList")]
		[ViewProperty("IsEnabled", "IsWpf")]
		[View(ViewControlType.ComboBox)]
		public string IsExpanded {
			get { return isExpanded; }
			set { isExpanded = value; }
		}
		
		[ViewProperty("IsEditable", true)]
		[ViewProperty("ItemsSource", "BindablePathList")]
		[ViewProperty("IsEnabled", "IsSilverlight")]
		[View(ViewControlType.ComboBox)]
		public string SelectedObject {
			get { return selectedObject; }
			set { selectedObject = value; }
		}
		
		[Display(Name="SelectedItemChanged", GroupName=CommandGroup)]
		[ViewProperty("ItemsSource", "Item.CommandList")]
		[ViewProperty("IsEditable", true)]
		[View(ViewControlType.ComboBox)]
		public string SelectedItemChangedCommand {
			get { return selectedItemChangedCommand; }
			set { selectedItemChangedCommand = value; }
		}
		
		/// <summary>
		/// Computed, not stored: null until the item has a bind path, otherwise the list
		/// Item.CreateChildBindablePath builds from that path.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public ObservableCollection<string> TreeViewItemBindableList
		{
			get {
				if(Item.BindPath == null) return null;
				return Item.CreateChildBindablePath(Item.BindPath);
			}
		}
		
		[XmlIgnore()]
		[Browsable(false)]
		public override bool CanOverrideWidth {
			get {
				return false;
			}
		}
		[XmlIgnore()]
		[Browsable(false)]
		public override bool CanOverrideHeight {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Always returns true, so the vertical alignment is written even when it is the default.
		/// </summary>
		public override bool ShouldSerializeVerticalAlignment()
		{
			return true;
		}
		
		public TreeViewControl()
		{
			ControlType = ViewControlType.TreeView;

			// By default a tree has its header hidden and is stretched to fill its cell.
			HeaderPosition = LayoutHeaderPosition.Hidden;			
			StretchAlign();
		}
		
		public override List<XamlNode> CreateXaml(XamlNode parent)
		{
			List<XamlNode> results = base.CreateXaml(parent);
			XamlNode treeView = parent.CreateElement("TreeView");
			
			XamlNode itemTemplate = treeView.AddElement("TreeView.ItemTemplate");
			XamlNode template = itemTemplate.AddElement("HierarchicalDataTemplate");
			
			// There are two different ItemsSource bindings. The outer one selects the root
			// collection, and the template's one names each node's child collection, e.g.
			// ItemsSource "Children".
			SetBindingAttribute(treeView, "ItemsSource", Item.BindPath, true);
			SetBindingAttribute(template, "ItemsSource", ItemsSource, true);
			// Without DisplayMember the template gets no TextBlock and so has no content.
			if(!string.IsNullOrEmpty(DisplayMember))
			{
				XamlNode textBlock = template.AddElement("TextBlock");
				SetBindingAttribute(textBlock, "Text", DisplayMember, true);
			}
			
			// The container style is always added, even when none of the setters below apply.
			XamlNode style = treeView.AddElement("TreeView.ItemContainerStyle");
			XamlNode itemStyle = style.AddElement("Style");
			
			itemStyle.SetAttribute("TargetType", "{x:Type TreeViewItem}");
			if(!string.IsNullOrEmpty(IsSelected))
			{
				XamlNode setter = itemStyle.AddElement("Setter");
				setter.SetAttribute("Property", "IsSelected");
				// TwoWay lets the tree write its state back, e.g. IsSelected "Selected" gives
				// "{Binding Selected, Mode=TwoWay}".
				setter.SetAttribute("Value", "{Binding "+ IsSelected +", Mode=TwoWay}");
			}
			if(!string.IsNullOrEmpty(IsExpanded))
			{
				XamlNode setter = itemStyle.AddElement("Setter");
				setter.SetAttribute("Property", "IsExpanded");
				setter.SetAttribute("Value", "{Binding "+ IsExpanded +", Mode=TwoWay}");
			}
			// Font size and colours are repeated as item setters, so each TreeViewItem receives
			// them through the style.
			double? fontSize = this.GetFontSize();
			if(fontSize != null)
			{
				XamlNode setter = itemStyle.AddElement("Setter");
				setter.SetAttribute("Property", "FontSize");
				setter.SetAttribute("Value", fontSize.ToString());
			}
			string foreground = this.GetForeground();
			if(!string.IsNullOrEmpty(foreground))
			{
				XamlNode setter = itemStyle.AddElement("Setter");
				setter.SetAttribute("Property", "Foreground");
				setter.SetAttribute("Value", foreground);
			}
			string background = this.GetBackground();
			if(!string.IsNullOrEmpty(background))
			{
				XamlNode setter = itemStyle.AddElement("Setter");
				setter.SetAttribute("Property", "Background");
				setter.SetAttribute("Value", background);
			}
			// The behavior is attached only when a command path is set.
			if(!string.IsNullOrEmpty(SelectedItemChangedCommand))
				AddBehavior(treeView, "TreeViewSelectedItemChangedBehavior", SelectedItemChangedCommand);
			
			
			ApplyBaseProperty(treeView);
			
			results.Add(treeView);
			
			return results;
		}
		
		/// <summary>
		/// Reports a change to BindPath as a change of TreeViewItemBindableList as well, since that
		/// value is derived from it.
		/// </summary>
		protected override void ItemPropertyChanged(PropertyChangedEventArgs e)
		{
			base.ItemPropertyChanged(e);
			
			if(e.PropertyName == "BindPath")
			{
				OnPropertyChanged("TreeViewItemBindableList");
			}
		}
		
		public class Properties : HeaderViewControl.Properties
		{
			public const string ItemsSource = "ItemsSource";
			public const string DisplayMember = "DisplayMember";
			public const string IsSelected = "IsSelected";
			public const string IsExpanded = "IsExpanded";
			public const string SelectedObject = "SelectedObject";
			public const string SelectedItemChangedCommand = "SelectedItemChangedCommand";
		}
	}
}
