/*
 * Abstract base for view controls: holds the layout, binding and style settings edited in the
 * designer and turns them into XAML attributes. Many values are inherited up the element tree,
 * Width and Height through IItemPropProvider on the parent element and FontSize, Foreground and
 * Background through the parent's Control, each stopping at the first set value. The
 * ShouldSerialize methods tie which settings are saved to the parent's ControlType, so canvas and
 * grid placement values are written only under a Canvas or Grid parent. CopyFrom,
 * FitVerticalAlignment and StretchAlign change several settings at once.
 */
namespace ViewMaker.Core.Controls
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Windows.Input;
    using System.Xml.Serialization;

    /// <summary>
    /// Implements IItemPropProvider itself, so a control acting as a parent answers its children's
    /// size lookups.
    /// </summary>
    public abstract class ViewControl : ViewElement, IItemPropProvider
    {
        /// <summary>
        /// Backing field lets the setter raise a change notification only when the value actually
        /// changes.
        /// </summary>
        private int? _width;

        [Display(GroupName = LayoutGroup)]
        public int? Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;

                    // No notification is raised when the new value equals the old one, including
                    // null to null.
                    OnPropertyChanged(ViewControl.Properties.Width);
                }
            }
        }

        private int? _height;

        [Display(GroupName = LayoutGroup)]
        public int? Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    OnPropertyChanged(ViewControl.Properties.Height);
                }
            }
        }

        /// <summary>
        /// Get or sets canvas left value.
        /// </summary>
        private int? _canvasLeft;

        [ViewProperty("IsVisibile", "IsCanvasElement")]
        [Display(Name = "Canvas Left", GroupName = LayoutGroup)]
        public int? CanvasLeft
        {
            get { return _canvasLeft; }
            set
            {
                // Unlike Width and Height, the canvas setters notify on every assignment, even
                // when the value is unchanged.
                _canvasLeft = value;
                OnPropertyChanged(Properties.CanvasLeft);
            }
        }

        /// <summary>
        /// Get or sets canvas top value.
        /// </summary>
        private int? _canvasTop;

        [ViewProperty("IsVisibile", "IsCanvasElement")]
        [Display(Name = "Canvas Top", GroupName = LayoutGroup)]
        public int? CanvasTop
        {
            get { return _canvasTop; }
            set
            {
                _canvasTop = value;
                OnPropertyChanged(Properties.CanvasTop);
            }
        }

        /// <summary>
        /// Stored as text; FitVerticalAlignment and StretchAlign write "*" into it. Saved only when
        /// the parent is a Grid.
        /// </summary>
        [ViewProperty("IsVisibile", "IsGridElement")]
        [Display(Name = "Grid Height", GroupName = LayoutGroup)]
        public string GridHeight { get; set; }

        [ViewProperty("IsVisibile", "IsGridElement")]
        [Display(Name = "Grid Width", GroupName = LayoutGroup)]
        public string GridWidth { get; set; }

        /// <summary>
        /// Gets or sets VerticalAlignment.
        /// </summary>
        [Display(Name = "Vertical Align", Description = "Vertical Alignment", GroupName = LayoutGroup)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "VerticalAlignmentList")]
        public LayoutVerticalAlignment? VerticalAlignment { get; set; }

        /// <summary>
        /// Gets or sets HorizontalAlignment string. It can be "Left", "Center", "Right" or "Stretch".
        /// </summary>        
        [Display(Name = "Horizontal Align", Description = "Horizontal Alignment", GroupName = LayoutGroup)]
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        [View(ViewControlType.ComboBox)]
        public LayoutHorizontalAlignment? HorizontalAlignment { get; set; }


        /// <summary>
        /// RowSpan and ColumnSpan start at 1 in the constructor and, like the other grid values,
        /// are saved only under a Grid parent.
        /// </summary>
        [ViewProperty("IsVisibile", "IsGridElement")]
        [Display(Name = "Grid RowSpan", GroupName = LayoutGroup)]
        public int RowSpan { get; set; }

        [ViewProperty("IsVisibile", "IsGridElement")]
        [Display(Name = "Grid ColumnSpan", GroupName = LayoutGroup)]
        public int ColumnSpan { get; set; }
        /// <summary>
        /// Gets or sets to enabled state of the control based on mode data binded to.
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "BindablePathList")]
        [Display(GroupName = GeneralGroup)]
        public virtual string IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets to visible state of the control based on mode data binded to.
        /// </summary>
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "BindablePathList")]
        [Display(GroupName = GeneralGroup)]
        [View(ViewControlType.ComboBox)]
        public virtual string IsVisibile { get; set; }

        /// <summary>
        /// Own font size; null means GetFontSize takes it from the nearest ancestor that has one.
        /// </summary>
        [Display(GroupName = StyleGroup)]
        public double? FontSize { get; set; }

        [View(ViewControlType.ComboBox)]
        [Display(GroupName = StyleGroup)]
        [ViewProperty("ItemsSource", "ColorList")]
        [ViewProperty("IsEditable", true)]
        public string Foreground { get; set; }

        [ViewProperty("ItemsSource", "ColorList")]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("IsEditable", true)]
        [Display(GroupName = StyleGroup)]
        public string Background { get; set; }

        /// <summary>
        /// Read-only text declared as a Hyperlink view whose command is
        /// FitVerticalAlignmentCommand; XmlIgnore keeps it out of saved layouts.
        /// </summary>
        [ViewProperty("Command", "FitVerticalAlignmentCommand")]
        [XmlIgnore]
        [Display(Name = "", GroupName = LayoutGroup)]
        [View(ViewControlType.Hyperlink)]
        public string FitVerticalAlignmentLink
        {
            get { return "Fit Vertical"; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public ICommand FitVerticalAlignmentCommand
        {
            // Builds a new command through CreateCommand on each read, wired to
            // FitVerticalAlignment.
            get { return CreateCommand(this.FitVerticalAlignment); }
        }

        /// <summary>
        /// Makes the control fill its grid row: star row height, no fixed Height, Stretch
        /// alignment. GridHeight and VerticalAlignment are auto-properties that raise nothing
        /// themselves, so a single notification with a null property name follows the three
        /// assignments.
        /// </summary>
        private void FitVerticalAlignment()
        {
            this.GridHeight = "*";
            this.Height = null;
            this.VerticalAlignment = LayoutVerticalAlignment.Stretch;
            OnPropertyChanged(null);
        }

        #region Xml Serialization Should Methods
        /// <summary>
        /// XmlSerializer looks up ShouldSerialize methods by property name; false omits the
        /// property from the XML, so nullable settings are saved only when set.
        /// </summary>
        public virtual bool ShouldSerializeWidth()
        {
            return this.Width.HasValue;
        }

        public virtual bool ShouldSerializeHeight()
        {
            return this.Height.HasValue;
        }

        /// <summary>
        /// Canvas position is saved only when the parent's ControlType is Canvas, so values left
        /// over after moving the control into another container are dropped on save.
        /// </summary>
        public virtual bool ShouldSerializeCanvasLeft()
        {
            return CheckParentType(ViewControlType.Canvas);
        }

        public virtual bool ShouldSerializeCanvasTop()
        {
            return CheckParentType(ViewControlType.Canvas);
        }

        /// <summary>
        /// Grid placement values, including RowSpan and ColumnSpan, are saved only under a Grid
        /// parent; at the root they are omitted.
        /// </summary>
        public virtual bool ShouldSerializeGridHeight()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeGridWidth()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeRowSpan()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        public virtual bool ShouldSerializeColumnSpan()
        {
            return CheckParentType(ViewControlType.Grid);
        }

        /// <summary>
        /// Saved only for a non-null collection with at least one entry; Count() enumerates it
        /// through LINQ.
        /// </summary>
        public virtual bool ShouldSerializeXmlAdditionalProperty()
        {
            return XmlAdditionalProperty != null && XmlAdditionalProperty.Count() > 0;
        }

        /// <summary>
        /// Window settings are saved for the root element only.
        /// </summary>
        public virtual bool ShouldSerializeWindowSettings()
        {
            return IsRootElement;
        }

        public virtual bool ShouldSerializeHorizontalAlignment()
        {
            return this.HorizontalAlignment.HasValue;
        }

        public virtual bool ShouldSerializeVerticalAlignment()
        {
            return this.VerticalAlignment.HasValue;
        }

        public virtual bool ShouldSerializeFontSize()
        {
            return this.FontSize.HasValue;
        }

        /// <summary>
        /// Compares the direct parent's ControlType only; a root element with no parent yields
        /// false for every type.
        /// </summary>
        protected bool CheckParentType(ViewControlType parent)
        {
            if (Item.Parent == null)
                return false;
            else
                return Item.Parent.ControlType == parent;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// RowSpan and ColumnSpan start at 1 so a new control covers a single grid cell.
        /// </summary>
        public ViewControl()
        {
            RowSpan = 1;
            ColumnSpan = 1;
        }
        #endregion

        #region Methods
        /// <summary>
        /// A source that is not a ViewControl changes nothing. Optional placement, size and
        /// alignment values are copied only when the source has one, keeping this control's value
        /// otherwise, while IsEnabled, IsVisibile, the spans and the style values are always
        /// overwritten, nulls included.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            ViewControl control = source as ViewControl;
            if (control == null)
                return;

            if (control.CanvasLeft.HasValue)
                CanvasLeft = control.CanvasLeft;
            if (control.CanvasTop.HasValue)
                CanvasTop = control.CanvasTop;

            if (!string.IsNullOrEmpty(control.GridHeight))
                GridHeight = control.GridHeight;
            if (!string.IsNullOrEmpty(control.GridWidth))
                GridWidth = control.GridWidth;
            if (control.Height.HasValue)
                Height = control.Height;
            if (control.Width.HasValue)
                Width = control.Width;
            IsEnabled = control.IsEnabled;
            IsVisibile = control.IsVisibile;
            if (control.VerticalAlignment.HasValue)
                VerticalAlignment = control.VerticalAlignment;
            if (control.HorizontalAlignment.HasValue)
                HorizontalAlignment = control.HorizontalAlignment;
            RowSpan = control.RowSpan;
            ColumnSpan = control.ColumnSpan;
            FontSize = control.FontSize;
            Foreground = control.Foreground;
            Background = control.Background;
        }


        /// <summary>
        /// Writes common attributes after the base ones. IsEnabled equal to "false" in any letter
        /// case, e.g. "False", is written literally; any other text goes to SetBindingAttribute.
        /// IsVisibile always goes to SetBindingAttribute with the converter appended, e.g.
        /// "HasRows" becomes "HasRows, Converter={StaticResource BooleanToVisibilityConverter}".
        /// </summary>
        protected override void ApplyBaseProperty(XamlNode node)
        {
            base.ApplyBaseProperty(node);

            // Set IsEnabled
            if (!string.IsNullOrEmpty(IsEnabled))
            {
                if (IsEnabled.ToLower() == "false")
                {
                    node.SetAttribute("IsEnabled", "false");
                }
                else
                {
                    SetBindingAttribute(node, "IsEnabled", IsEnabled, true);
                }
            }

            // Set IsVisibile
            if (!string.IsNullOrEmpty(IsVisibile))
                SetBindingAttribute(node, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}", true);

            // Set Width
            int? width = GetItemWidth(this);
            // Width and Height come from GetItemWidth and GetItemHeight with this control as the
            // subject, so a value a parent supplies is written when the control has none.
            if (width.HasValue)
                node.SetAttribute("Width", width.ToString());

            // Set Height
            int? height = GetItemHeight(this);
            if (height.HasValue)
                node.SetAttribute("Height", height.ToString());
        }


        /// <summary>
        /// Climbs through Item.Parent.Control recursively: own FontSize, else the parent's resolved
        /// value, else null at the root. Example: null here, null on the parent, 14 on the
        /// grandparent gives 14.
        /// </summary>
        protected virtual double? GetFontSize()
        {
            if (this.FontSize.HasValue)
                return this.FontSize;
            else if (Item.Parent != null)
                return Item.Parent.Control.GetFontSize();
            else
                return null;
        }

        protected virtual string GetForeground()
        {
            // An empty string counts as unset, the same as null, for both Foreground and
            // Background.
            if (!string.IsNullOrEmpty(this.Foreground))
                return this.Foreground;
            else if (Item.Parent != null)
                return Item.Parent.Control.GetForeground();
            else
                return null;
        }

        protected virtual string GetBackground()
        {
            if (!string.IsNullOrEmpty(this.Background))
                return this.Background;
            else if (Item.Parent != null)
                return Item.Parent.Control.GetBackground();
            else
                return null;
        }

        /// <summary>
        /// Builds a Style for targetType, e.g. "Button" gives TargetType="{x:Type Button}", with
        /// one Setter per resolved FontSize, Foreground and Background. Returns null when none
        /// resolves, so callers must check before using the node.
        /// </summary>
        protected XamlNode CreateStyle(XamlNode node, string targetType)
        {
            bool hasData = false;

            XamlNode subnode = node.CreateElement("Style");
            subnode.SetAttribute("TargetType", "{x:Type " + targetType + "}");

            // Set FontSize
            double? fontSize = GetFontSize();
            XamlNode setterNode;
            if (fontSize.HasValue)
            {
                hasData = true;

                setterNode = subnode.AddElement("Setter");
                setterNode.SetAttribute("Property", "FontSize");
                setterNode.SetAttribute("Value", fontSize.ToString());
            }

            // Set Foreground
            string foreground = GetForeground();
            if (!string.IsNullOrEmpty(foreground))
            {
                hasData = true;

                setterNode = subnode.AddElement("Setter");
                setterNode.SetAttribute("Property", "Foreground");
                setterNode.SetAttribute("Value", foreground);
            }

            // Set Background
            string background = GetBackground();
            if (!string.IsNullOrEmpty(background))
            {
                hasData = true;

                setterNode = subnode.AddElement("Setter");
                setterNode.SetAttribute("Property", "Background");
                setterNode.SetAttribute("Value", background);
            }

            if (hasData)
                return subnode;
            else
                return null;
        }
        #endregion

        #region Public and Private Methods
        /// <summary>
        /// Sets an attached Command attribute under the vg prefix mapped to the ViewMaker.Core.Wpf
        /// namespace, bound one-way to the named path; e.g. command "SaveCommand" gives "{Binding
        /// Path=SaveCommand, Mode=OneWay}".
        /// </summary>
        protected void AddBehavior(XamlNode node, string behaviorName, string command)
        {
            node.SetAttribute("vg:" + behaviorName + ".Command", "clr-namespace:ViewMaker.Core.Wpf;assembly=ViewMaker.Core", "{Binding Path=" + command + ", Mode=OneWay}");
        }

        /// <summary>
        /// Makes the control fill its space: Stretch both ways, no fixed Height, star grid row
        /// height and ColumnSpan set to 0. Unlike FitVerticalAlignment it raises no notification
        /// beyond the one from the Height setter.
        /// </summary>
        protected void StretchAlign()
        {
            this.VerticalAlignment = LayoutVerticalAlignment.Stretch;
            this.HorizontalAlignment = LayoutHorizontalAlignment.Stretch;
            this.Height = null;
            this.ColumnSpan = 0;
            this.GridHeight = "*";
        }

        /// <summary>
        /// Resolves width for ctrl, the control being generated, not necessarily this one. Its own
        /// Width wins; if ctrl.CanOverrideWidth is false nothing is inherited; otherwise the parent
        /// element, if it implements IItemPropProvider, is asked with the same ctrl, which climbs
        /// the tree until some provider returns a value.
        /// </summary>
        public virtual int? GetItemWidth(ViewControl ctrl)
        {
            if (ctrl.Width.HasValue)
                return ctrl.Width;
            else if (!ctrl.CanOverrideWidth)
                return null;
            else if (Item.Parent != null)
            {
                IItemPropProvider provider = Item.Parent.Element as IItemPropProvider;
                if (provider != null)
                    return provider.GetItemWidth(ctrl);
            }

            return null;
        }

        /// <summary>
        /// Same order as GetItemWidth, gated by ctrl.CanOverrideHeight instead.
        /// </summary>
        public virtual int? GetItemHeight(ViewControl ctrl)
        {
            if (ctrl.Height.HasValue)
                return ctrl.Height;
            else if (!ctrl.CanOverrideHeight)
                return null;
            else if (Item.Parent != null)
            {
                IItemPropProvider provider = Item.Parent.Element as IItemPropProvider;
                if (provider != null)
                    return provider.GetItemHeight(ctrl);
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Property-name strings; the Width, Height and canvas setters pass these constants to
        /// OnPropertyChanged.
        /// </summary>
        public class Properties : ViewElement.Properties
        {
            public const string Width = "Width";
            public const string Height = "Height";

            public new const string VerticalAlignment = "VerticalAlignment";
            public new const string HorizontalAlignment = "HorizontalAlignment";

            public const string CanvasLeft = "CanvasLeft";
            public const string CanvasTop = "CanvasTop";

            public const string GridHeight = "GridHeight";
            public const string GridWidth = "GridWidth";

            public const string RowSpan = "RowSpan";
            public const string ColumnSpan = "ColumnSpan";

            public const string IsEnabled = "IsEnabled";
            public const string IsVisibile = "IsVisibile";

            public const string FontSize = "FontSize";
            public new const string Foreground = "Foreground";
            public new const string Background = "Background";
            /// <summary>
            /// Dotted names for window-level settings, kept distinct from the plain control names.
            /// </summary>
            public const string WindowWidth = "Window.Width";
            public const string WindowHeight = "Window.Height";
            public const string WindowMargin = "Window.Margin";
            public const string WindowResizeMode = "Window.ResizeMode";
            public const string WindowState = "Window.State";
            public const string WindowFontSize = "Window.FontSize";
            public const string WindowForeground = "Window.Foreground";
            public const string WindowBackground = "Window.Background";

            public const string WindowClosingCommand = "Window.ClosingCommand";
        }
    }
}
