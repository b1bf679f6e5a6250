/*
 * Describes one data grid column for the XAML generator: it keeps an optional width that raises
 * change notifications, and ApplyBaseProperty writes the column's name, header, width and any
 * extra attributes onto the generated XAML node.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Controls
{
    public abstract class DataGridColumnViewElement : ViewElement
    {
        #region Properties

        private int? _width;
        [Display(GroupName = LayoutGroup)]
        public int? Width
        {
            get { return _width; }
            set
            {
                // Notification is raised only when the value really changes, so setting the same
                // width twice notifies once.
                if (_width != value)
                {
                    _width = value;
                    OnPropertyChanged("Width");
                }
            }
        }
        #endregion


        #region .ctor
        public DataGridColumnViewElement()
        {
            this.IsDataGridItem = true;
        }
        #endregion

        protected override void ApplyBaseProperty(XamlNode node)
        {
            // The name goes into the XAML namespace as x:Name and is skipped when it is only
            // whitespace, while the caption check below skips only null or empty text.
            if (!string.IsNullOrWhiteSpace(this.Item.Name))
                node.SetAttribute("x:Name", "http://schemas.microsoft.com/winfx/2006/xaml", this.Item.Name);

            if (!string.IsNullOrEmpty(this.Item.Caption))
                node.SetAttribute("Header", this.Item.Caption);

            // A width of 120 becomes the attribute text "120"; with no width the attribute is left
            // out.
            if(this.Width.HasValue)
                node.SetAttribute("Width", this.Width.ToString());

            foreach (var x in this.AdditionalProperty)
            {
                node.SetAttribute(x.Key, x.Value);
            }
        }


        internal override void CopyFrom(ViewElement source)
        {
          
        }

        public new class Properties : ViewElement.Properties
        {
            public const string Width = "Width";
        }
    }
}
