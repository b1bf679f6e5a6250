/*
 * Base for controls that show a caption Label beside or above their editor. Each header size,
 * alignment and style setting resolves in the same order: the control's own value, then what the
 * parent element returns through IHeaderPropProvider, then null, so a parent can set defaults for
 * its children. ActualHeaderPosition resolves Default from a parent PanelViewControl or falls back
 * to Left, and it drives both IsComposite and whether CreateXaml emits the Label. CopyFrom and the
 * ShouldSerialize methods keep unset nullable header values out of copies and out of the
 * serialized XML.
 */
namespace ViewMaker.Core.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;

    /// <summary>
    /// Implements IHeaderPropProvider itself, so a control of this type that is a parent answers
    /// its children's header lookups, passing the request further up when it has no value of its
    /// own.
    /// </summary>
    public abstract class HeaderViewControl : ControlViewControl, IHeaderPropProvider
    {
        #region Properties

        /// <summary>
        /// Gets or sets Header Position for the editor. It can be "Left", "Top", "Default" or "Hidden".
        /// </summary>
        [DefaultValue(LayoutHeaderPosition.Default)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "HeaderPositionList")]
        [Display(Name = "Header Position", GroupName = LayoutGroup)]
        public LayoutHeaderPosition HeaderPosition { get; set; }

        /// <summary>
        /// Gets or sets HeaderWidth.
        /// </summary>
        [Display(Name = "Header Width", GroupName = LayoutGroup)]
        public int? HeaderWidth { get; set; }

        /// <summary>
        /// Gets or sets HeaderHeight.
        /// </summary>
        [Display(Name = "Header Height", GroupName = LayoutGroup)]
        public int? HeaderHeight { get; set; }

        /// <summary>
        /// Gets or sets Header horizontal align, Enum of :Left; Center; Right; Stretch.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        [Display(Name = "Header HAlign", Description = "Header Horizontal Alignment", GroupName = LayoutGroup)]
        public LayoutHorizontalAlignment? HeaderHorizontalContentAlignment { get; set; }

        /// <summary>
        /// Gets or sets Header vertical align.
        /// </summary>
        [Display(Name = "Header VAlign", Description = "Header Vertical Alignment", GroupName = LayoutGroup)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "VerticalAlignmentList")]
        public LayoutVerticalAlignment? HeaderVerticalAlignment { get; set; }

        /// <summary>
        /// Header style values apply only to the caption Label; the control's own FontSize,
        /// Foreground and Background are separate and are inherited independently.
        /// </summary>
        [Display(Name = "Header FontSize", GroupName = StyleGroup)]
        public double? HeaderFontSize { get; set; }

        /// <summary>
        /// Written unchanged into the Label's Foreground attribute; null or empty counts as unset
        /// and falls back to the parent.
        /// </summary>
        [View(ViewControlType.ComboBox)]
        [Display(Name = "Header Foreground", GroupName = StyleGroup)]
        [ViewProperty("IsEditable", true)]
        [ViewProperty("ItemsSource", "ColorList")]
        public string HeaderForeground { get; set; }

        [ViewProperty("ItemsSource", "ColorList")]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [Display(Name = "Header Background", GroupName = StyleGroup)]
        public string HeaderBackground { get; set; }

        /// <summary>
        /// Resolved position used during generation; hidden from the property grid and not saved,
        /// because it is computed from HeaderPosition and the parent.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public LayoutHeaderPosition ActualHeaderPosition
        {
            get
            {
                // Default defers to a parent PanelViewControl's HeaderPosition; with no panel
                // parent, including at the root, it becomes Left. Example: Default under a panel
                // set to Top gives Top.
                if (HeaderPosition != LayoutHeaderPosition.Default)
                    return HeaderPosition;
                else if (Item.Parent != null && Item.Parent.Element is PanelViewControl)
                    return ((PanelViewControl)Item.Parent.Element).HeaderPosition;
                else
                    return LayoutHeaderPosition.Left;
            }
        }

        /// <summary>
        /// Gets whether the header and the control itself is created in 2 separate columns in a grid or not.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsComposite
        {
            get
            {
                // True for Left or Top; Hidden or any other resolved value gives false.
                return ActualHeaderPosition == LayoutHeaderPosition.Left ||
                    ActualHeaderPosition == LayoutHeaderPosition.Top;
            }
        }
        #endregion

        #region Xml Serialization Should Methods
        /// <summary>
        /// XmlSerializer finds these ShouldSerialize methods by property name; returning false
        /// omits the element, so unset nullable header values stay out of saved XML.
        /// </summary>
        public virtual bool ShouldSerializeHeaderWidth()
        {
            return this.HeaderWidth.HasValue;
        }

        public virtual bool ShouldSerializeHeaderHorizontalContentAlignment()
        {
            return this.HeaderHorizontalContentAlignment.HasValue;
        }

        /// <summary>
        /// Returns true whatever the value holds, unlike the other header methods, so the vertical
        /// alignment always takes part in serialization.
        /// </summary>
        public virtual bool ShouldSerializeHeaderVerticalAlignment()
        {
            return true;
        }

        public virtual bool ShouldSerializeHeaderFontSize()
        {
            return this.HeaderFontSize.HasValue;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Header vertical alignment starts at Center rather than null, so
        /// GetHeaderVerticalAlignment returns the control's own value and consults the parent only
        /// after it is cleared to null.
        /// </summary>
        public HeaderViewControl()
        {
            this.HeaderVerticalAlignment = LayoutVerticalAlignment.Center;
            this.ColumnSpan = 1;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Produces only the header: an empty list when the resolved position is Hidden, otherwise
        /// one Label holding Item.Caption, with size, alignment and style attributes from the
        /// header lookups, each omitted when its lookup yields null or empty.
        /// </summary>
        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            var list = new List<XamlNode>();

            // Set the content field
            if (ActualHeaderPosition != LayoutHeaderPosition.Hidden)
            {
                // When IsVisibile is set, the Label's Visibility gets the same converter binding
                // the control itself receives in ViewControl.ApplyBaseProperty, so the caption
                // hides together with its editor.
                XamlNode node = parent.CreateElement("Label");
                node.InnerText = this.Item.Caption;

                // Set IsVisibile
                if (!string.IsNullOrEmpty(IsVisibile))
                    SetBindingAttribute(node, "Visibility", IsVisibile + ", Converter={StaticResource BooleanToVisibilityConverter}", true);

                // Set Width
                int? width = GetHeaderWidth(this);
                // Width and Height may come from an ancestor: HeaderWidth unset here and a parent
                // answering GetHeaderWidth with 120 gives Width="120".
                if (width.HasValue)
                    node.SetAttribute("Width", width.ToString());

                // Set Height
                int? height = GetHeaderHeight(this);
                if (height.HasValue)
                    node.SetAttribute("Height", height.ToString());

                // Set Header Horizontal ContentAlignment
                LayoutHorizontalAlignment? headerHorzAlign = GetHeaderHorizontalContentAlignment(this);
                // Written as the enum name via ToString, e.g. Center gives
                // HorizontalContentAlignment="Center".
                if (headerHorzAlign.HasValue)
                    node.SetAttribute("HorizontalContentAlignment", headerHorzAlign.ToString());

                // Set HeaderFontSize
                double? fontSize = GetHeaderFontSize(this);
                if (fontSize.HasValue)
                    node.SetAttribute("FontSize", fontSize.ToString());

                // Set HeaderForeground
                string foreground = GetHeaderForeground(this);
                if (!string.IsNullOrEmpty(foreground))
                    node.SetAttribute("Foreground", foreground);

                // Set HeaderBackground
                string background = GetHeaderBackground(this);
                if (!string.IsNullOrEmpty(background))
                    node.SetAttribute("Background", background);

                list.Add(node);
            }

            return list;
        }

        /// <summary>
        /// Shared ViewControl settings are copied first through base.CopyFrom. Nullable header
        /// sizes and alignments are taken only when the source has a value, keeping this control's
        /// own otherwise; position and the three style values are overwritten unconditionally,
        /// nulls included.
        /// </summary>
        internal override void CopyFrom(ViewElement source)
        {
            base.CopyFrom(source);

            // A source that is not a HeaderViewControl contributes only what the base copy takes.
            HeaderViewControl header = source as HeaderViewControl;
            if (header != null)
            {
                HeaderPosition = header.HeaderPosition;
                if (header.HeaderWidth.HasValue)
                    HeaderWidth = header.HeaderWidth;
                if (header.HeaderHeight.HasValue)
                    HeaderHeight = header.HeaderHeight;
                if (header.HeaderHorizontalContentAlignment.HasValue)
                    HeaderHorizontalContentAlignment = header.HeaderHorizontalContentAlignment;
                if (header.HeaderVerticalAlignment.HasValue)
                    HeaderVerticalAlignment = header.HeaderVerticalAlignment;
                HeaderFontSize = header.HeaderFontSize;
                HeaderForeground = header.HeaderForeground;
                HeaderBackground = header.HeaderBackground;
            }
        }

        /// <summary>
        /// Gets Header Horizontal Align string. It can be "Left", "Center", "Right" or "Stretch".
        /// </summary>
        public virtual LayoutHorizontalAlignment? GetHeaderHorizontalContentAlignment(ViewControl ctrl)
        {
            // Lookup order: own value, then the parent element if it implements
            // IHeaderPropProvider, passing the original ctrl along, else null. A parent that is
            // itself a HeaderViewControl repeats this, so the search climbs until some ancestor
            // has a value.
            if (HeaderHorizontalContentAlignment.HasValue)
                return HeaderHorizontalContentAlignment;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderHorizontalContentAlignment(ctrl);
            }
            return null;
        }

        /// <summary>
        /// Gets Header VerticalAlignment.
        /// </summary>
        public virtual LayoutVerticalAlignment? GetHeaderVerticalAlignment(ViewControl ctrl)
        {
            // The parent is reached only when HeaderVerticalAlignment has been cleared to null,
            // since the constructor sets it to Center.
            if (HeaderVerticalAlignment.HasValue)
                return HeaderVerticalAlignment;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderVerticalAlignment(ctrl);
            }
            return null;
        }

        public virtual int? GetHeaderWidth(ViewControl ctrl)
        {
            // Same climb as the alignment lookups; CreateXaml uses the result for the Label's
            // Width.
            if (HeaderWidth.HasValue)
                return HeaderWidth;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderWidth(ctrl);
            }
            return null;
        }

        public virtual int? GetHeaderHeight(ViewControl ctrl)
        {
            // Null at every level leaves the Label without a Height attribute.
            if (HeaderHeight.HasValue)
                return HeaderHeight;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderHeight(ctrl);
            }
            return null;
        }

        public virtual double? GetHeaderFontSize(ViewControl ctrl)
        {
            // Independent of FontSize: a control with only FontSize set still takes its header
            // size from the parent chain.
            if (HeaderFontSize.HasValue)
                return HeaderFontSize;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderFontSize(ctrl);
            }
            return null;
        }

        public virtual string GetHeaderForeground(ViewControl ctrl)
        {
            // Null and empty both count as unset, so setting HeaderForeground to an empty string
            // restores inheritance from the parent.
            if (!string.IsNullOrEmpty(HeaderForeground))
                return HeaderForeground;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderForeground(ctrl);
            }
            return null;
        }

        public virtual string GetHeaderBackground(ViewControl ctrl)
        {
            if (!string.IsNullOrEmpty(HeaderBackground))
                return HeaderBackground;
            else if (Item.Parent != null)
            {
                IHeaderPropProvider provider = Item.Parent.Element as IHeaderPropProvider;
                if (provider != null)
                    return provider.GetHeaderBackground(ctrl);
            }
            return null;
        }
        #endregion

        /// <summary>
        /// String names of the header properties, one per setting above, adding to the names
        /// inherited from the base Properties classes.
        /// </summary>
        public new class Properties : ControlViewControl.Properties
        {
            public new const string HeaderPosition = "HeaderPosition";
            public const string HeaderHeight = "HeaderHeight";
            public const string HeaderWidth = "HeaderWidth";
            public const string HeaderHorizontalContentAlignment = "HeaderHorizontalContentAlignment";
            public const string HeaderVerticalAlignment = "HeaderVerticalAlignment";
            public const string HeaderFontSize = "HeaderFontSize";
            public const string HeaderForeground = "HeaderForeground";
            public const string HeaderBackground = "HeaderBackground";

            #region Constructors
            public Properties()
            {
            }
            #endregion
        }
    }
}
