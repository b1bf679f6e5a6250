/*
 * Describes one control in a generated view as a node in a tree, with its name, caption, binding
 * path, child nodes and a ViewElement that produces the XAML. Adding to Children sets each child's
 * Parent. Only the root's Owner supplies the view-model type. Each node's binding type is found by
 * resolving its BindPath against its parent's binding type, and collection types are unwrapped to
 * their item type. Reflection over that type fills the path, command and control lists the editor
 * offers. The move and insert methods restructure the tree, rewrite relative binding paths and
 * rename nodes so that names stay unique across the whole tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using ViewMaker.Core.Controls;

namespace ViewMaker.Core {

	[View(ViewControlType.Grid)]
	public class ViewLayoutItem : ViewModel {

		/// <summary>
		/// MakeBindablePath recurses only while deep &lt; 1, so it lists top-level properties and
		/// one nested level. For example it lists "Customer" and "Customer.Name" but not
		/// "Customer.Address.City".
		/// </summary>
		private const int MakeBindablePathDeepSize = 1;

		[Browsable(false)]
		public string Title {
			// Reads Element, so it yields a value such as "FirstName(TextBox)" only after Element
			// has been assigned.
			get { return Name + "(" + ControlType.ToString() + ")"; }
		}

		private string _caption;
		public string Caption {
			get { return _caption; }
			set { _caption = value; OnPropertyChanged("Caption"); }
		}
		private string _name;
		public string Name {
			get { return _name; }
			// Title is built from Name, so its change is raised here as well.
			set { _name = value; OnPropertyChanged("Name"); OnPropertyChanged("Title"); }
		}
		private bool _isOneWay;

		[DefaultValue(false)]
		[Display(Name = "OneWay Binding")]
		public bool IsOneWay {
			get { return _isOneWay; }
			set { _isOneWay = value; OnPropertyChanged("IsOneWay"); }
		}
		private string _description;
		public string Description {
			get { return _description; }
			set { _description = value; OnPropertyChanged("Description"); }
		}
		private string _group;
		public string Group {
			get { return _group; }
			set { _group = value; OnPropertyChanged("Group"); }
		}

		private ObservableCollection<ViewLayoutItem> _children;
		[Browsable(false)]
		public ObservableCollection<ViewLayoutItem> Children {
			get {
				// The collection is created lazily and the handler is attached exactly once, so
				// every later Add through this property reparents the added items.
				if (_children == null) {
					_children = new ObservableCollection<ViewLayoutItem>();
					_children.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_children_CollectionChanged);
				}
				return _children;
			}
		}

		/// <summary>
		/// Only Add actions are handled. This also restores Parent after XML deserialization,
		/// because Parent itself is not serialized.
		/// </summary>
		private void _children_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) {
				foreach (ViewLayoutItem item in e.NewItems) {
					item.Parent = this;
				}
			}
		}

		private ViewLayoutItem _parent;
		/// <summary>
		/// Parent is rebuilt from Children when items are added, so it is excluded from XML and
		/// from property browsing.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public ViewLayoutItem Parent {
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>
		/// XmlSerializer needs every concrete type that may be stored here to be listed. Each
		/// listed type is written under its own element name, and a type missing from the list
		/// cannot be serialized.
		/// </summary>
		[XmlElement(typeof(DataGridTextColumnViewElement))]
		[XmlElement(typeof(TextBoxViewControl))]
		[XmlElement(typeof(TreeViewControl))]
		[XmlElement(typeof(UserControlViewControl))]
		[XmlElement(typeof(ViewControl))]
		[XmlElement(typeof(ViewElement))]
		[XmlElement(typeof(LiteralViewControl))]
		[XmlElement(typeof(DataGridColumnViewElement))]
		[XmlElement(typeof(DataGridComboBoxColumnViewElement))]
		[XmlElement(typeof(DataGridViewControl))]
		[XmlElement(typeof(HeaderViewControl))]
		[XmlElement(typeof(DataGridCheckBoxColumnViewElement))]
		[XmlElement(typeof(DatePickerViewControl))]
		[XmlElement(typeof(HyperlinkViewControl))]
		[XmlElement(typeof(ItemsControlViewControl))]
		[XmlElement(typeof(LabelViewControl))]
		[XmlElement(typeof(ListBoxViewControl))]
		[XmlElement(typeof(ListViewControl))]
		[XmlElement(typeof(NoneViewControl))]
		[XmlElement(typeof(GridViewControl))]
		[XmlElement(typeof(PanelViewControl))]
		[XmlElement(typeof(RadioButtonListViewControl))]
		[XmlElement(typeof(StackPanelViewControl))]
		[XmlElement(typeof(TabControlViewControl))]
		[XmlElement(typeof(ButtonViewControl))]
		[XmlElement(typeof(CanvasViewControl))]
		[XmlElement(typeof(CheckBoxViewControl))]
		[XmlElement(typeof(ComboBoxViewControl))]
		public ViewElement Element {
			get { return _element; }
			set {
				// Links the element back to this item, then raises change notifications for every
				// property that is derived from Element.
				_element = value; _element.Item = this;
				OnPropertyChanged("Element"); OnPropertyChanged("Control");
				OnPropertyChanged("ControlType"); OnPropertyChanged("Title"); }
		}
		ViewElement _element;

		public ViewControl Control {
			// Returns null when Element is a ViewElement that is not a ViewControl.
			get { return Element as ViewControl; }
			set { Element = value; }
		}

		/// <summary>
		/// The attributes make the editor show this as a combo box whose items come from
		/// SelectableTypeList.
		/// </summary>
		[Display(Name = "Contro lType")]
		[ViewProperty("ItemsSource", "SelectableTypeList")]
		[XmlIgnore]
		[View(ViewControlType.ComboBox)]
		public ViewControlType ControlType {
			// The value lives on Element. Setting a different type goes through SetControl, which
			// replaces the element and carries over its settings, and setting the same type does
			// nothing.
			get { return this.Element.ControlType; }
			set {
				if (this.Element.ControlType !=value) {
					SetControl(value);
				}
			}
		}

		[ViewProperty("ItemsSource", "BindablePathList")]
		[Display(Name = "Binding Path")]
		[ViewProperty("IsEditable", true)]
		[View(ViewControlType.ComboBox)]
		public string BindPath {
			get { return _bindPath; }
			// A new path changes the type that the three dependent lists reflect over, so their
			// notifications are raised. A non-null path can also overwrite IsOneWay with the
			// writability of the bound property.
			set {
				_bindPath = value;
				OnPropertyChanged("BindPath");
				OnPropertyChanged("AddItemList");
				OnPropertyChanged("BindablePathList");
				OnPropertyChanged("CommandList");
				if (value != null) SetIsOneWay();
			}
		}
		private string _bindPath;

		/// <summary>
		/// Only the root's value counts. The getter walks up to the root, so a value set on a node
		/// that has a parent is not returned while that parent exists.
		/// </summary>
		internal IViewLayoutEditor _owner;
		[Browsable(false)]
		[XmlIgnore]
		public IViewLayoutEditor Owner {
			get {
				var node = this;
				while (node.Parent != null) node = node.Parent;
				return node._owner;
			}
			set { _owner = value; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public ObservableCollection<ViewControlType> SelectableTypeList {
			// Limits which types the current control may switch to. DataGrid, ItemsControl and
			// TabControl can only keep their own type. DataGrid columns switch only among column
			// kinds, panels only among the three panel types, and any other control gets the full
			// list.
			get {
				var list = new ObservableCollection<ViewControlType>();
				if (ControlType == ViewControlType.DataGrid) {
					list.Add(ViewControlType.DataGrid);
					return list;
				} else if (ControlType == ViewControlType.ItemsControl) {
					list.Add(ViewControlType.ItemsControl);
					return list;
				} else if (Element.IsDataGridItem) {
					list.Add(ViewControlType.DataGridTextColumn);
					list.Add(ViewControlType.DataGridCheckBoxColumn);
					list.Add(ViewControlType.DataGridComboBoxColumn);
					return list;
				} else if (Element.IsPanel) {
					list.Add(ViewControlType.StackPanel);
					list.Add(ViewControlType.Grid);
					list.Add(ViewControlType.Canvas);
					return list;
				} else if (ControlType == ViewControlType.TabControl) {
					list.Add(ViewControlType.TabControl);
					return list;
				} else {
					list.Add(ViewControlType.Label);
					list.Add(ViewControlType.TextBox);
					list.Add(ViewControlType.ListBox);
					list.Add(ViewControlType.ComboBox);
					list.Add(ViewControlType.RadioButtonList);
					list.Add(ViewControlType.ItemsControl);
					list.Add(ViewControlType.CheckBox);
					list.Add(ViewControlType.DatePicker);
					list.Add(ViewControlType.Hyperlink);
					list.Add(ViewControlType.Button);
					list.Add(ViewControlType.StackPanel);
					list.Add(ViewControlType.Grid);
					list.Add(ViewControlType.Canvas);
					list.Add(ViewControlType.TabControl);
					list.Add(ViewControlType.DataGrid);
					list.Add(ViewControlType.TreeView);
					list.Add(ViewControlType.Literal);
					list.Add(ViewControlType.UserControl);
					return list;
				}
			}
		}
		[Browsable(false)][XmlIgnore]
		public ObservableCollection<string> BindablePathList {
			get {
				var bindablePath = new ObservableCollection<string>();
				var path = new List<string>();
				// A node's BindPath is relative to its parent, so paths are listed from the
				// parent's binding type, or from the node's own type at the root. Buttons get
				// ICommand properties and every other control gets data properties, sorted by
				// name.
				MakeBindablePath(path, Parent != null ? Parent.GetBindingType() : GetBindingType(), deep: 0, isData: (ControlType != ViewControlType.Button));
				path.OrderBy(x => x).ToList().ForEach(x => bindablePath.Add(x));
				return bindablePath;
			}
		}

		[Browsable(false)][XmlIgnore]
		public ObservableCollection<string> CommandList {
			get {
				var bindablePath = new ObservableCollection<string>();
				var path = new List<string>();
				// Uses the same source type as BindablePathList, but keeps only ICommand-typed
				// properties whatever the control type is.
				MakeBindablePath(path, Parent != null ? Parent.GetBindingType() : GetBindingType(), deep: 0, isData: false);
				path.OrderBy(x => x).ToList().ForEach(x => bindablePath.Add(x));
				return bindablePath;
			}
		}

		[Browsable(false)][XmlIgnore]
		public ObservableCollection<string> AddItemList {
			get {
				// Returns null for elements that cannot hold children. Otherwise it lists the
				// top-level property names of this node's own binding type, which is the type its
				// children bind relative to.
				if (!Element.CanAddChild) return null;
				var addlist = new List<string>();
				var type = GetBindingType();
				if (type != null)
					AddBindableType(addlist, type, BindPath);
				var result = new ObservableCollection<string>(addlist.OrderBy(x => x));
				return result;
			}
		}

		[Browsable(false)]
		[XmlIgnore]
		public ObservableCollection<ViewControlType> AddControlList {
			get {
				var list = new ObservableCollection<ViewControlType>();
				if (Element.IsDataGridItem) {
					list.Add(ViewControlType.DataGridTextColumn);
					list.Add(ViewControlType.DataGridCheckBoxColumn);
					list.Add(ViewControlType.DataGridComboBoxColumn);
					return list;
				} else if (ControlType == ViewControlType.TabControl) {
					list.Add(ViewControlType.StackPanel);
					list.Add(ViewControlType.Grid);
					list.Add(ViewControlType.Canvas);
					return list;
				} else {
					list.Add(ViewControlType.Label);
					list.Add(ViewControlType.TextBox);
					list.Add(ViewControlType.ListBox);
					list.Add(ViewControlType.ComboBox);
					list.Add(ViewControlType.RadioButtonList);
					list.Add(ViewControlType.ItemsControl);
					list.Add(ViewControlType.CheckBox);
					list.Add(ViewControlType.DatePicker);
					list.Add(ViewControlType.Hyperlink);
					list.Add(ViewControlType.Button);
					list.Add(ViewControlType.StackPanel);
					list.Add(ViewControlType.Grid);
					list.Add(ViewControlType.Canvas);
					list.Add(ViewControlType.TabControl);
					list.Add(ViewControlType.DataGrid);
					list.Add(ViewControlType.TreeView);
					list.Add(ViewControlType.Literal);
					list.Add(ViewControlType.UserControl);
					return list;
				}
			}
		}

		/// <summary>
		/// Resolves childPath against the same type that BindablePathList uses and unwraps
		/// collections. For example, "Orders" of type List&lt;Order&gt; yields the sorted paths of
		/// Order. A childPath that does not resolve falls back to that source type itself, because
		/// of how GetPropertyType behaves.
		/// </summary>
		public ObservableCollection<string> CreateChildBindablePath(string childPath) {
			if (BindablePathList == null) return null;
			var childBindablePath = new ObservableCollection<string>();
			var path = new List<string>();
			Type type = GetPropertyType(this.Parent != null ? this.Parent.GetBindingType() : GetBindingType(), childPath);
			type = GetBindingType(type);
			if (type != null && IsListedType(type))
				MakeBindablePath(path, type, isData : (ControlType != ViewControlType.Button));
			path.OrderBy(x => x).ToList().ForEach(x => childBindablePath.Add(x));
			return childBindablePath;
		}

		[Browsable(false)]
		[XmlIgnore]
		public bool IsRootElement {
			get { return Parent == null; }
		}

		/// <summary>
		/// Parameterless constructor required by XmlSerializer. Element stays null until it is
		/// deserialized or assigned.
		/// </summary>
		public ViewLayoutItem() { this.Caption = ""; }

		internal ViewLayoutItem(ViewLayoutItem parent, string name, ViewControlType type, string bindPath, ViewLayoutGenerator.GeneratorInfo info)
			: this(parent, name, type, bindPath, info.IsReadOnly, info.DisplayName, info.Description, info.Group) {
		}


		/// <summary>
		/// The constructor does not add the node to parent.Children, so callers still need AddChild
		/// or a similar call. Parent is set first so that Owner and binding lookups can walk up the
		/// tree. IsOneWay is assigned after BindPath, so isReadonly overrides any value that
		/// SetIsOneWay derived.
		/// </summary>
		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewControlType type = ViewControlType.Grid, string bindPath = null, bool isReadonly = false, string caption = null, string description = null, string group = null) {
			this.Parent = parent;
			this.Name = name;
			this.BindPath = bindPath;
			this.IsOneWay = isReadonly;
			this.Caption = caption ?? name ?? "";
			this.Description = description;
			this.Group = group;
			this.Element = type.Create();
		}

		/// <summary>
		/// Works like the constructor above but takes a ready-made element and leaves Group unset.
		/// IsOneWay is assigned last and so overrides any value derived from BindPath.
		/// </summary>
		public ViewLayoutItem(ViewLayoutItem parent, string name, ViewElement custom, string bindPath = null, bool isReadonly = false, string caption = null, string description = null) {
			this.Parent = parent;
			this.Name = name;
			this.Caption = caption ?? name ?? "";
			this.BindPath = bindPath;
			this.Element = custom;
			this.IsOneWay = isReadonly;
		}

		/// <summary>
		/// The element builds the nodes, then CreatedXaml handlers may alter or replace e.Xaml. The
		/// method returns e.Xaml, so a replacement takes effect.
		/// </summary>
		public List<XamlNode> CreateXaml(XamlNode parent) {
			XamlNodeCreatedEventArgs e = new XamlNodeCreatedEventArgs();
			e.Parent = parent;
			e.Xaml = Element.CreateXaml(parent);
			OnCreatedXaml(e);
			return e.Xaml;
		}

		public event EventHandler<XamlNodeCreatedEventArgs> CreatedXaml;

		protected void OnCreatedXaml(XamlNodeCreatedEventArgs e) {
			if (CreatedXaml != null)
				CreatedXaml(this, e);
		}


		/// <summary>
		/// Bypasses the Element setter but does the same back-link and raises the same
		/// notifications. CopyFrom carries the shared settings from the old element to the new one.
		/// </summary>
		public void SetControl(ViewControlType type) {
			ViewElement oldelement = _element;
			_element = type.Create();
			_element.Item = this;
			if (oldelement != null)
				_element.CopyFrom(oldelement);
			OnPropertyChanged("Element");
			OnPropertyChanged("Control");
			OnPropertyChanged("ControlType");
			OnPropertyChanged("Title");
		}

		/// <summary>
		/// Depth-first pre-order search that starts with this node. It returns the first node with
		/// a matching name, or null if none matches.
		/// </summary>
		public ViewLayoutItem FindChild(string name) {
			if (this.Name == name) return this;
			foreach (var child in this.Children) {
				var node = child.FindChild(name);
				if (node != null) return node;
			}
			return null;
		}

		/// <summary>
		/// Inserts the item directly after this node among its siblings and then renames it and its
		/// subtree so that names stay unique across the tree. Calling this on the root throws.
		/// </summary>
		public void AddAfter(ViewLayoutItem item) {
			if (item == null) throw new ArgumentNullException("item");
			if (Parent == null) throw new ArgumentException("cannot add after this node.");
			this.Parent.Children.Insert(this.Parent.Children.IndexOf(this) + 1, item);
			item.Parent = this.Parent;
			item.RenameChildren();
		}

		/// <summary>
		/// ObservableCollection.Move(old, new) moves the previous sibling into this node's slot.
		/// For example, at index 2 the item at 1 moves to 2 and this node ends up at 1.
		/// </summary>
		public void Up() {
			if (this.Parent == null) return;
			var index = this.Parent.Children.IndexOf(this);
			if (index == 0) return;
			this.Parent.Children.Move(index - 1, index);
		}

		/// <summary>
		/// Moves the next sibling into this node's slot, which shifts this node one place down. The
		/// last child stays where it is.
		/// </summary>
		public void Down() {
			if (this.Parent == null) return;
			var index = this.Parent.Children.IndexOf(this);
			if (index == this.Parent.Children.Count - 1) return;
			this.Parent.Children.Move(index + 1, index);
		}

		/// <summary>
		/// Moves the node out of a panel so that it becomes the panel's next sibling, which
		/// requires a grandparent. The parent's path is read before the removal. Because the path
		/// was relative to the panel, the panel's path is prefixed: with a panel bound to
		/// "Customer", a BindPath of "Name" becomes "Customer.Name" and "" becomes "Customer". A
		/// null BindPath stays null.
		/// </summary>
		public void Left() {
			if (this.Parent == null || this.Parent.Parent == null || !this.Parent.Element.IsPanel) return;
			var bindpath = this.Parent.BindPath;
			this.Parent.Children.Remove(this);
			this.Parent.AddAfter(this);
			if (!string.IsNullOrEmpty(bindpath) && BindPath != null) {
				BindPath = BindPath == "" ? bindpath : bindpath + "." + BindPath;
			}
		}

		/// <summary>
		/// Moves the node into the previous sibling when that sibling is a panel, as its last
		/// child, and strips the panel's path prefix. With a panel bound to "Customer", "Customer"
		/// becomes "" and "Customer.Name" becomes "Name". A path without that prefix is left
		/// unchanged.
		/// </summary>
		public void Right() {
			if (this.Parent == null) return;
			var index = this.Parent.Children.IndexOf(this);
			if (index == 0) return;
			var item = this.Parent.Children[index - 1];
			if (!item.Element.IsPanel) return;
			this.Parent.Children.Remove(this);
			item.AddChild(this);
			if (!string.IsNullOrEmpty(item.BindPath)) {
				if (BindPath == item.BindPath) {
					BindPath = "";
				} else if (BindPath != null && BindPath.StartsWith(item.BindPath + ".")) {
					BindPath = BindPath.Substring(item.BindPath.Length + 1);
				}
			}
		}

		/// <summary>
		/// The item is already in the tree when it is renamed, so ConfirmName checks it against
		/// every node under the root.
		/// </summary>
		public ViewLayoutItem AddChild(ViewLayoutItem item) {
			if (item == null) throw new ArgumentNullException("item");
			Children.Add(item);
			item.Parent = this;
			item.RenameChildren();
			return item;
		}

		/// <summary>
		/// Same as AddChild, but the item becomes the first child.
		/// </summary>
		public ViewLayoutItem AddFirst(ViewLayoutItem item) {
			if (item == null) throw new ArgumentNullException("item");
			Children.Insert(0, item);
			item.Parent = this;
			item.RenameChildren();
			return item;
		}

		/// <summary>
		/// Detaches this node from its parent's Children. Calling this on the root throws.
		/// </summary>
		public void Remove() {
			if (Parent == null) throw new ArgumentException("cannot remove");
			Parent.Children.Remove(this);
		}

		/// <summary>
		/// The own name is cleared before Rename so that IsDuplicate does not find this node
		/// itself. The same is then done for every descendant.
		/// </summary>
		internal void RenameChildren() {
			var basename = this.Name;
			this.Name = null;
			Rename(basename);
			foreach (var child in this.Children) {
				child.RenameChildren();
			}
		}

		/// <summary>
		/// A null name is kept as it is. Otherwise the method tries the name itself, then the name
		/// followed by 1 to 999: if "Text" and "Text1" are taken, the result is "Text2". If every
		/// candidate is taken, Name is left unchanged, which is null when called from
		/// RenameChildren.
		/// </summary>
		internal void Rename(string name) {
			if (name == null || ConfirmName(name)) {
				this.Name = name;
				return;
			}
			for (int i = 1; i < 1000; i++) {
				if (ConfirmName(name + i.ToString())) {
					this.Name = name + i.ToString();
					break;
				}
			}

		}

		/// <summary>
		/// While the filter setting is on, this rejects types whose namespace starts with "System",
		/// such as string or List&lt;T&gt;, so the lists do not descend into framework members.
		/// Types without a namespace always pass.
		/// </summary>
		public bool IsListedType(Type t) {
			if (!ViewMakerSettings.Instance.EnableBindingPathFilter) return true;
			if (t.Namespace == null) return true;
			if (t.Namespace.StartsWith("System")) return false;
			return true;
		}

		/// <summary>
		/// Uniqueness is checked over the whole tree from the root. Null or empty names always
		/// pass.
		/// </summary>
		public bool ConfirmName(string newName) {
			var root = this;
			while (root.Parent != null) root = root.Parent;
			return !IsDuplicate(root, newName);
		}

		private bool IsDuplicate(ViewLayoutItem item, string name) {
			if (string.IsNullOrEmpty(name)) return false;
			if (item.Name == name) return true;
			foreach (var child in item.Children) {
				if (IsDuplicate(child, name)) return true;
			}
			return false;
		}

		/// <summary>
		/// Lists the public property names of the type. A property is skipped when its declaring
		/// type, after collection unwrapping, fails the filter, which drops members inherited from
		/// framework base classes.
		/// </summary>
		private void AddBindableType(List<string> addlist, Type type, string parentPath = null) {
			var properties = type.GetProperties();
			foreach (var prop in properties) {
				var declaringType = GetBindingType(prop.DeclaringType);
				if (!IsListedType(declaringType)) continue;
				addlist.Add(prop.Name);
			}
		}

		/// <summary>
		/// Returns null until the root has an owner with a view-model type. A child resolves its
		/// BindPath against its parent's type, and a path that does not resolve gives the parent's
		/// type. At the root, "." or a blank path means the view-model type itself. For example,
		/// root "" gives the view model, child "Orders" of type List&lt;Order&gt; gives Order, and
		/// grandchild "Customer" gives Customer's type.
		/// </summary>
		internal Type GetBindingType() {
			if (Owner == null || Owner.ViewModelType == null) return null;
			Type t;
			if (this.Parent != null) {
				t = GetPropertyType(this.Parent.GetBindingType(), BindPath);
			} else {
				if (!string.IsNullOrWhiteSpace(BindPath) && BindPath !=".") {
					t = GetPropertyType(Owner.ViewModelType, BindPath);
				}else{
					t = Owner.ViewModelType;
				}
			}
			return GetBindingType(t);
		}

		/// <summary>
		/// Unwraps a single level: arrays become their element type, and the five listed generic
		/// collection definitions become their first type argument. Any other type is returned
		/// unchanged.
		/// </summary>
		private Type GetBindingType(Type t) {
			if (t == null) return null;
			if (t.IsArray) t = t.GetElementType();
			if (t.IsGenericType && (
				t.GetGenericTypeDefinition() == typeof(IList<>) ||
				t.GetGenericTypeDefinition() == typeof(ICollection<>) ||
				t.GetGenericTypeDefinition() == typeof(IEnumerable<>) ||
				t.GetGenericTypeDefinition() == typeof(List<>) ||
				t.GetGenericTypeDefinition() == typeof(ObservableCollection<>)
				)) {
				t = t.GetGenericArguments()[0];
			}
			return t;
		}

		/// <summary>
		/// isData picks non-command properties when true and ICommand properties when false.
		/// Recursion runs for either choice, so nested commands such as "Child.SaveCommand" can be
		/// found. It descends only into types that pass the filter and only down to the depth
		/// limit.
		/// </summary>
		private void MakeBindablePath(List<string> bindablePath, Type type, string parentPath = null, int deep = 0, bool isData = true) {
			if (type == null) return;
			var properties = type.GetProperties();
			foreach (var prop in properties) {
				if (!IsListedType(prop.DeclaringType)) continue;
				var browsable = prop.GetCustomAttributes(typeof(BrowsableAttribute), true).Cast<BrowsableAttribute>().FirstOrDefault();
				var path = parentPath != null ? parentPath + "." + prop.Name : prop.Name;

				if (isData) {
					if (!typeof(System.Windows.Input.ICommand).IsAssignableFrom(prop.PropertyType)) {
						bindablePath.Add(path);
					}
				} else {
					if (typeof(System.Windows.Input.ICommand).IsAssignableFrom(prop.PropertyType)) {
						bindablePath.Add(path);
					}
				}

				if (IsListedType(prop.PropertyType))
					if (deep < MakeBindablePathDeepSize)
						MakeBindablePath(bindablePath, prop.PropertyType, path, deep + 1, isData);
			}

		}


		/// <summary>
		/// Returns the given type, not null, when the path does not resolve, so empty, "." or
		/// unknown paths keep the surrounding binding type.
		/// </summary>
		private Type GetPropertyType(Type type, string path) {
			if (type == null) return null;
			var prop = GetBindingPropInfo(type, path);
			if (prop != null) return prop.PropertyType;
			return type;
		}

		/// <summary>
		/// Marks the binding as one-way when the resolved property has no public setter. It needs
		/// both an owner and a parent to resolve the property.
		/// </summary>
		private void SetIsOneWay() {
			if (Owner == null || Parent == null) return;
			var pi = GetBindingPropInfo(Parent.GetBindingType(), BindPath);
			if (pi != null)
				IsOneWay = (pi.GetSetMethod() == null || !pi.CanWrite);
		}

		/// <summary>
		/// Follows a dotted path through declared property types and stops at the first unknown
		/// segment, returning the last property it resolved. For example, "Customer.Nmae" returns
		/// the Customer property. An unknown first segment returns null. Collection types are not
		/// unwrapped here, so "Orders.Count" resolves against List&lt;Order&gt;.
		/// </summary>
		private PropertyInfo GetBindingPropInfo(Type type, string path) {
			if (type == null) return null;
			if (string.IsNullOrEmpty(path) || path=="." ) return null;
			var names = path.Split('.');
			var prop = type.GetProperty(names[0]);
			if (prop != null) {
				var proptype = prop.PropertyType;
				for (int i = 1; i < names.Length; i++) {
					if (proptype.GetProperty(names[i]) == null) break;
					prop = proptype.GetProperty(names[i]);
					proptype = prop.PropertyType;
				}
				return prop;
			}
			return null;
		}
	}
}
