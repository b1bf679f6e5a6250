/*
 * Abstract base for designer UI elements. Subclasses emit XAML through CreateXaml and copy
 * settings through CopyFrom, while this base supplies the shared helpers: binding attributes, base
 * attributes (name, tooltip, extra attributes) and format escaping. Each element is attached to a
 * ViewLayoutItem through Item and receives that item's property changes through
 * ItemPropertyChanged. Many read-only properties read Item, so Item must be set before they are
 * used. Extra attributes live in a dictionary, are serialized as a DictionaryEntry array, and are
 * edited in a dialog. As a layout provider, it returns a saved layout or builds a grouped property
 * layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ViewMaker.Core.Utils;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media;

namespace ViewMaker.Core.Controls
{
	/// <summary>
	/// UI要素の基底クラス
	/// </summary>
	[View(ViewControlType.Grid)]
	public abstract class ViewElement : ViewModel, IViewLayoutGeneratorProvider
	{
		/// <summary>
		/// Property group names used as Display GroupName; Generate lays out the editor sections in
		/// the order General, Style, Layout, Command, Misc, and General also takes items with a
		/// null or empty group.
		/// </summary>
		internal const string GeneralGroup = "General";
		internal const string LayoutGroup = "Layout";
		internal const string StyleGroup = "Style";
		internal const string CommandGroup = "Command";
		internal const string MiscGroup = "Misc";

		/// <summary>
		/// Xaml を生成します。
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public abstract List<XamlNode> CreateXaml(XamlNode parent);

		/// <summary>
		/// ViewElement を コピーする
		/// </summary>
		/// <param name="source">コピー元</param>
		internal abstract void CopyFrom(ViewElement source);

		
		/// <summary>
		/// コントロールの種類
		/// </summary>
		[Browsable(false)]
		public ViewControlType ControlType { get; set; }

		/// <summary>
		/// Backing field for Item; the setter unhooks PropertyChanged from the old item before
		/// hooking the new one, so a reassigned element stops reacting to its previous item.
		/// </summary>
		ViewLayoutItem _item;
		/// <summary>
		/// 所属しているアイテム
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public ViewLayoutItem Item
		{
			get { return _item; }
			set
			{
				// Assigning the same item again returns early, which prevents a second
				// subscription to the same event.
				if (_item == value) return;
				if (_item != null) _item.PropertyChanged -= _item_PropertyChanged;
				_item = value;
				if (value != null) _item.PropertyChanged += _item_PropertyChanged;
			}
		}

		void _item_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ItemPropertyChanged(e);
		}
		/// <summary>
		/// Override point for subclasses, called with the arguments of every property change on the
		/// current Item; the base does nothing.
		/// </summary>
		protected virtual void ItemPropertyChanged(PropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// 追加属性を編集するダイアログを開くコマンド
		/// </summary>
		[View(ViewControlType.Hyperlink), Display(Name = "", GroupName = MiscGroup)]
		[ViewProperty("Command", "EditAdditionalPropertyCommand")]
		[XmlIgnore]
		public string EditAdditionalPropertyLink { get { return "Additional Properties"; } }
		[XmlIgnore]
		[Browsable(false)]
		public Dictionary<string, string> AdditionalProperty { get { return _additionalProperty; } }
		/// <summary>
		/// XmlSerializer cannot write a Dictionary, so AdditionalProperty is serialized through
		/// this array of DictionaryEntry objects instead.
		/// </summary>
		[XmlArray("AdditionalProperty"), XmlArrayItem("AdditionalProperty", Type = typeof(DictionaryEntry))]
		[Browsable(false)]
		public DictionaryEntry[] XmlAdditionalProperty
		{
			get
			{
				// An empty dictionary gives null rather than a zero-length array.
				if (AdditionalProperty.Count ==0) return null;

				var entries = new DictionaryEntry[AdditionalProperty.Count];
				var i = 0;
				foreach (var pair in AdditionalProperty) // 辞書の順序に依存します。
				{
					entries[i] = new DictionaryEntry() { Key = pair.Key, Value = pair.Value };
					i++;
				}
				return entries;
			}
			set
			{
				// Setting replaces the whole dictionary, so deserialized entries are not merged
				// with any already present.
				AdditionalProperty.Clear();
				if (value != null)
				{
					for (int i = 0; i < value.Length; i++)
					{
						// A duplicate key in the array makes Add throw, and a non-string Key or
						// Value fails the cast.
						AdditionalProperty.Add((string)value[i].Key, (string)value[i].Value);
					}
				}
			}
		}
		[Browsable(false)]
		[XmlIgnore]
		public ICommand EditAdditionalPropertyCommand
		{
			get { return CreateCommand(EditAdditionalProperty); }
		}
		void EditAdditionalProperty()
		{
			// The dialog edits this element's AdditionalProperty dictionary, and its key choices
			// are the names (Item1) of the additional properties known for ControlType.
			var dialog = new ViewModels.StringDictionayEditViewModel(AdditionalProperty);
			foreach (var tuple in ControlType.GetAdditionalProperties())
			{
				dialog.Keys.Add(tuple.Item1);
			}
			// The handler is attached before the dialog is shown, so each key change made in the
			// dialog refreshes the list of suggested values.
			dialog.PropertyChanged += AdditionalPropertyDialogPropertyChangedHandler;
			ViewUtil.ShowDialog(dialog);
		}
		private void AdditionalPropertyDialogPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
		{
			var dialog = sender as ViewModels.StringDictionayEditViewModel;
			// On a key change, the value suggestions are rebuilt. An enum type offers its names,
			// and bool offers "False" and "True". Any other type, or a key not in the list, leaves
			// the suggestions empty.
			if (e.PropertyName == "Key")
			{
				dialog.Values.Clear();
				var tuple = ControlType.GetAdditionalProperties().FirstOrDefault(x => x.Item1 == dialog.Key);
				if (tuple != null && tuple.Item2 != null)
				{
					if (tuple.Item2.IsEnum)
					{
						TypeUtil.GetEnumNames(tuple.Item2).ForEach(x=>dialog.Values.Add(x));
					}
					else if (tuple.Item2 == typeof(bool))
					{
						dialog.Values.Add(false.ToString());
						dialog.Values.Add(true.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Window など独立したビューのウィンドウ設定を編集するダイアログを開くコマンド
		/// </summary>
		[Display(Name = "", GroupName = MiscGroup)]
		[ViewProperty("Command", "EditWindowSettingCommand"), ViewProperty("IsVisibile", "IsRootElement")]
		[XmlIgnore]
		[View(ViewControlType.Hyperlink)]
		public string EditWindowSettingLink { get { return "Window Settings"; } }
		[Browsable(false)]
		[XmlIgnore]
		public ICommand EditWindowSettingCommand
		{
			get { return CreateCommand(EditWindowSetting); }
		}
		void EditWindowSetting()
		{
			// Edits the WindowSettings instance in place; reading the property creates it first if
			// it is missing.
			ViewUtil.ShowDialog(new ViewModels.DataEditViewModel<WindowSettings>(this.WindowSettings));
		}

		/// <summary>
		/// ウィンドウの設定
		/// </summary>
		[Browsable(false)]
		public WindowSettings WindowSettings
		{
			get 
			{
				// Lazy creation means the getter never returns null; even after the setter assigns
				// null, the next read creates a fresh instance.
				if (_windowSettings == null)
				{
					_windowSettings = new WindowSettings();
				}
				return _windowSettings; 
			}
			set { _windowSettings = value; }
		}
		// その他の追加属性。
		Dictionary<string, string> _additionalProperty = new Dictionary<string, string>();
		WindowSettings _windowSettings;


		/// <summary>
		/// ネストできるパネルかどうか
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public bool IsPanel { get; set; }

		/// <summary>
		/// DataGrid の 1要素 DataTemplate 内かどうか
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public bool IsDataGridItem { get; set; }

		/// <summary>
		/// バインド先パスのリスト。
		/// 直接編集のコンボボックス用プロパティです。
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public ObservableCollection<string> BindablePathList { get { return Item.BindablePathList; } }

		/// <summary>
		/// ルートの Visual か
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public bool IsRootElement { get { return Item.Parent == null; } }
		/// <summary>
		/// Canvas の 子要素か
		/// </summary>
		[Browsable(false), XmlIgnore]
		public bool IsCanvasElement { get { return Item.Parent != null && Item.Parent.ControlType == ViewControlType.Canvas; } }
		/// <summary>
		/// Grid の 子要素か
		/// </summary>
		[Browsable(false), XmlIgnore]
		public bool IsGridElement { get { return Item.Parent != null && Item.Parent.ControlType == ViewControlType.Grid; } }

		/// <summary>
		/// 横方向配置指定オプション一覧
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public LayoutHorizontalAlignment[] HorizontalAlignmentList
		{
			// Each read builds a new array, so a caller that changes the result only changes its
			// own copy.
			get { return new LayoutHorizontalAlignment[] { LayoutHorizontalAlignment.Left, LayoutHorizontalAlignment.Right, LayoutHorizontalAlignment.Center, LayoutHorizontalAlignment.Stretch }; }
		}
		/// <summary>
		/// 縦方向配置指定オプション一覧
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public LayoutVerticalAlignment[] VerticalAlignmentList
		{
			get { return new LayoutVerticalAlignment[] { LayoutVerticalAlignment.Top, LayoutVerticalAlignment.Bottom, LayoutVerticalAlignment.Center, LayoutVerticalAlignment.Stretch }; }
		}
		/// <summary>
		/// 配置方向オプション一覧
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public LayoutOrientation[] OrientationList
		{
			get { return new LayoutOrientation[] { LayoutOrientation.Horizontal, LayoutOrientation.Vertical }; }
		}
		/// <summary>
		/// ラベルヘッダの配置方向オプション一覧
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public LayoutHeaderPosition[] HeaderPositionList
		{
			// The list begins with the enum's default (zero) value before the named positions.
			get { return new LayoutHeaderPosition[] { default(LayoutHeaderPosition), LayoutHeaderPosition.Left, LayoutHeaderPosition.Top, LayoutHeaderPosition.Hidden, LayoutHeaderPosition.Flat }; }
		}
		/// <summary>
		/// ドック位置オプション一覧
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public LayoutDock[] DockList
		{
			get { return new LayoutDock[] { LayoutDock.Left, LayoutDock.Top, LayoutDock.Right, LayoutDock.Bottom }; }
		}
		/// <summary>
		/// 幅設定可能かどうか。
		/// </summary>
		[Browsable(false), XmlIgnore]
		public virtual bool CanOverrideWidth { get { return true; } }
		/// <summary>
		/// 高さ設定可能かどうか。
		/// </summary>
		[Browsable(false), XmlIgnore]
		public virtual bool CanOverrideHeight { get { return true; } }
		/// <summary>
		/// 子供を追加できるかどうか。
		/// </summary>
		[Browsable(false), XmlIgnore]
		public virtual bool CanAddChild { get { return false; } }

		/// <summary>
		/// Silverlight 用 ViewMaker かどうか。
		/// </summary>
		[Browsable(false), XmlIgnore]
		public bool IsSilverlight { get; private set; }
		/// <summary>
		/// Wpf 用 ViewMaker かどうか。
		/// </summary>
		[Browsable(false), XmlIgnore]
		public bool IsWpf { get; private set; }

		/// <summary>
		/// 色のリスト
		/// </summary>
		[Browsable(false), XmlIgnore]
		public string[] ColorList
		{
			// Reflects the public static properties of System.Windows.Media.Colors, giving the
			// named colours such as "LightGray" as strings.
			get { return typeof(Colors).GetProperties().Select(x => x.Name).ToArray(); }
		}

		/// <summary>
		/// Binding Xaml の要素を作る
		/// </summary>
		/// <param name="path">バインドパス</param>
		/// <param name="oneWay">OneWay バインディングかどうか。</param>
		protected XamlNode AddBindingElement(XamlNode parent, string path, bool oneWay = false)
		{
			// Writes a nested Binding element; unlike SetBindingAttribute, the default here is
			// TwoWay.
			var bind = parent.AddElement("Binding");
			bind.SetAttribute("Path", path);
			bind.SetAttribute("Mode", oneWay ? "OneWay" : "TwoWay");
			return bind;
		}

		/// <summary>
		/// バインド文字取得
		/// </summary>
		protected void SetBindingAttribute(XamlNode parent, string attr, string path, bool oneWay = true)
		{
			// A null or empty path writes nothing. The path "." binds to the DataContext itself,
			// giving "{Binding Mode=OneWay}". For example, "Name" with oneWay false gives
			// "{Binding Path=Name, Mode=TwoWay, ValidatesOnExceptions=True,
			// ValidatesOnDataErrors=True}".
			if (string.IsNullOrEmpty(path)) return;
			if (path == ".")
			{
				// "." は無くても良い
				path = "";
			}
			else
			{
				path = "Path=" + path + ",";
			}

			if (oneWay)
			{
				parent.SetAttribute(attr, @"{Binding " + path + @"Mode=OneWay}");
			}
			else
			{
				parent.SetAttribute(attr, @"{Binding " + path + @" Mode=TwoWay, ValidatesOnExceptions=True, ValidatesOnDataErrors=True}");
			}
		}

		public ViewElement()
			: base()
		{
			// Every instance reports WPF, and the private setters leave no other way to change
			// these flags.
			IsWpf = true;
			IsSilverlight = false;
		}

		/// <summary>
		/// 基本プロパティを適用する
		/// </summary>
		/// <param name="node"></param>
		protected virtual void ApplyBaseProperty(XamlNode node)
		{
			// Item must be set. Name is inserted at index 0 so it comes first, the description
			// becomes the ToolTip, and the additional attributes are applied last.
			if (node == null) return;

			if (!string.IsNullOrWhiteSpace(Item.Name)) node.InsertAttribute(0, "Name", Item.Name);
			if (!string.IsNullOrWhiteSpace(Item.Description)) node.SetAttribute("ToolTip", Item.Description);

			foreach (var pair in AdditionalProperty)
			{
				node.SetAttribute(pair.Key, pair.Value);
			}
		}

		/// <summary>
		/// 文字列フォーマットを xaml 用に変換
		/// </summary>
		protected string GetStringFormat(string format)
		{
			// Escapes braces so XAML does not read the format as a markup extension; for example
			// "{0:N2}" becomes "\{0:N2\}". A null format throws.
			format = format.Replace("{", @"\{").Replace("}", @"\}");
			return format;
		}

		#region IViewLayoutGeneratorProvider 実装

		/// <summary>
		/// レイアウトデータ生成
		/// </summary>
		/// <returns>レイアウトデータ</returns>
		ViewLayoutItem IViewLayoutGeneratorProvider.Generate()
		{
			// A layout that loads from saved data is returned unchanged; only when none is found
			// is a layout built from type information and regrouped.
			var service = ServiceLocator.GetService<IViewLayoutGenerator>();
			var layoutData = service.Generate(this, LayoutGenerateFlag.LayoutData | LayoutGenerateFlag.SkipLoadError);
			if (layoutData != null) return layoutData; // 保存されてたらそれを返す

			layoutData = service.Generate(this, LayoutGenerateFlag.TypeInfo);

			// The General section collects items whose Group is null, empty or "General".
			var generalItems = CreateItemListByGroup(layoutData, GeneralGroup, null, "", GeneralGroup);
			var styleItems = CreateItemListByGroup(layoutData, StyleGroup, StyleGroup);
			var layoutItems = CreateItemListByGroup(layoutData, LayoutGroup, LayoutGroup);
			var commandItems = CreateItemListByGroup(layoutData, CommandGroup, CommandGroup);
			var miscItems = CreateItemListByGroup(layoutData, MiscGroup, MiscGroup);

			// Children are refilled in the fixed group order, so a property whose group is outside
			// all five lists is dropped from the layout.
			layoutData.Children.Clear();
			foreach (var item in generalItems
				.Concat(styleItems)
				.Concat(layoutItems)
				.Concat(commandItems)
				.Concat(miscItems)) layoutData.Children.Add(item);

			return layoutData;
		}

		private List<ViewLayoutItem> CreateItemListByGroup(ViewLayoutItem root, string caption, params string[] target)
		{
			var isFirst = true;
			var result = new List<ViewLayoutItem>();
			// Within a group, items are sorted by Caption, and a gray header label is added only
			// before the first item, so an empty group gets no header. For General, target[0] is
			// null, so the header is named just "header".
			foreach (var item in root.Children.Where(x => target.Contains(x.Group)).OrderBy(x => x.Caption))
			{
				if (isFirst)
				{
					var header = new ViewLayoutItem(root, "header" + target[0], ViewControlType.Label, null, true, caption);
					ViewLayoutBuilder.GetControl<LabelViewControl>(header).HeaderHorizontalContentAlignment = LayoutHorizontalAlignment.Left;
					ViewLayoutBuilder.GetControl<LabelViewControl>(header).Background = Colors.LightGray.ToString();
					ViewLayoutBuilder.GetControl<LabelViewControl>(header).HeaderBackground = Colors.LightGray.ToString();
					ViewLayoutBuilder.GetControl<LabelViewControl>(header).ColumnSpan = 0;
					ViewLayoutBuilder.GetControl<LabelViewControl>(header).AdditionalProperty["Content"] = " "; // Binding で再設定しない

					result.Add(header);
					isFirst = false;
				}
				result.Add(item);
			}
			return result;
		}
		#endregion

		public class Properties
		{
			public Properties()
			{
			}
		}
	}
}
