/*
 * Builds a WPF DataGridTextColumn for a view item, with an optional read-only flag and an optional
 * binding string format. CreateXaml folds StringFormat into the binding path text before passing
 * it to SetBindingAttribute, then applies the shared name, header and width attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace ViewMaker.Core.Controls
{
    public class DataGridTextColumnViewControl : DataGridColumnViewControl
    {
        string _stringFormat;
        public string StringFormat {
            get { return _stringFormat; }
            set { _stringFormat = value; }
        }
        bool _isReadOnly;
        public bool IsReadOnly {
            get { return _isReadOnly; }
            set { _isReadOnly = value; }
        }
        public DataGridTextColumnViewControl()
        {
            base.ControlType = ViewControlType.DataGridTextColumn;
            base.IsDataGridItem = true;
        }

        public class Properties : ViewControl.Properties
        {
            public const string StringFormat = "StringFormat";
            public const string IsReadOnly = "IsReadOnly";
        }

        public override List<XamlNode> CreateXaml (XamlNode parent)
        {
			List<XamlNode> results = new List<XamlNode>();
            var column = parent.CreateElement ("DataGridTextColumn");
            // The attribute is written only when true, so a false value leaves the WPF default in
            // place.
            if (this.IsReadOnly)
                column.SetAttribute("IsReadOnly", this.IsReadOnly.ToString());
            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                var bindValue = Item.BindPath;
                // A format is only used when a bind path exists. A format that starts with a brace
                // gets the {} escape so markup reads it as literal text. For example, Price with
                // {0:N2} gives "Price, StringFormat={}{0:N2}", while N2 gives "Price,
                // StringFormat=N2".
                if (!string.IsNullOrEmpty(this.StringFormat))
                    bindValue += ", StringFormat=" + (this.StringFormat.StartsWith("{") ? "{}" : "") + this.StringFormat;
                SetBindingAttribute(column, "Binding", bindValue, Item.IsOneWay);
            }
			ApplyBaseProperty(column);
			results.Add(column);
			return results;
		}
	}
}
