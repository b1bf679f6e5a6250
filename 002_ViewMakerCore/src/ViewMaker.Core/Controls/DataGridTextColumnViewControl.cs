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

        public override System.Collections.Generic.List<XamlNode> CreateXaml (XamlNode parent)
        {
			System.Collections.Generic.List<XamlNode> nl = new System.Collections.Generic.List<XamlNode>();
            var n = parent.CreateElement ("DataGridTextColumn");
            if (this.IsReadOnly)
                n.SetAttribute("IsReadOnly", this.IsReadOnly.ToString());
            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                var s = Item.BindPath;
                if (!string.IsNullOrEmpty(this.StringFormat))
                    s += ", StringFormat=" + (this.StringFormat.StartsWith("{") ? "{}" : "") + this.StringFormat;
                SetBindingAttribute(n, "Binding",s, Item.IsOneWay);
            }
			ApplyBaseProperty(n);
			nl.Add(n);
			return nl;
		}
	}
}
