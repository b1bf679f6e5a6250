/*
 * Generates a WPF DataGridCheckBoxColumn element for a view item. It sets the Binding attribute
 * only when the item has a bind path, so a column without one is emitted unbound, then adds the
 * shared name, header and width attributes.
 */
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
            List<XamlNode> results = new List<XamlNode>();
            var column = parent.CreateElement("DataGridCheckBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath))
            {
                SetBindingAttribute(column, "Binding", Item.BindPath, Item.IsOneWay);
            }

            this.ApplyBaseProperty(column);
            results.Add(column);
            return results;
        }
    }
}
