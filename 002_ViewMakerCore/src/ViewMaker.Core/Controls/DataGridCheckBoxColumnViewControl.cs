using System.Collections.Generic;
using System.Windows;

namespace ViewMaker.Core.Controls
{
    public class DataGridCheckBoxColumnViewControl : DataGridColumnViewControl
    {
        public DataGridCheckBoxColumnViewControl()
        {
            base.ControlType = ViewControlType.DataGridCheckBoxColumn;
            base.IsDataGridItem = true;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> nl = new List<XamlNode>();
            var n = parent.CreateElement("DataGridCheckBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                SetBindingAttribute(n, "Binding", Item.BindPath, Item.IsOneWay);
            }

            this.ApplyBaseProperty(n);
            nl.Add(n);
            return nl;
        }
    }
}
