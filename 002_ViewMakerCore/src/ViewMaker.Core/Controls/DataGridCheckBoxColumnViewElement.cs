/*
 * Describes a DataGrid check-box column in a generated view and writes it out as a single
 * DataGridCheckBoxColumn XAML element bound to the item's path.
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core.Controls {
    public class DataGridCheckBoxColumnViewElement : DataGridColumnViewElement {
        public class Properties : DataGridColumnViewElement.Properties {
            public const string IsThreeState = "IsThreeState";
        }

        public bool? IsThreeState { get; set; }

        public DataGridCheckBoxColumnViewElement()
            : base() {
            ControlType = ViewControlType.DataGridCheckBoxColumn;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent) {
            var ret = new List<XamlNode>();
            var column = parent.CreateElement("DataGridCheckBoxColumn");

            if (!string.IsNullOrEmpty(Item.BindPath)) {
                SetBindingAttribute(
                        column, "Binding",
                        Item.BindPath, Item.IsOneWay);
            }

            // IsThreeState is written only when set, so null leaves the attribute out, and a set
            // value appears as "True" or "False" from bool's ToString.
            if (IsThreeState.HasValue)
                column.SetAttribute(Properties.IsThreeState, IsThreeState.ToString());

            ApplyBaseProperty(column);
            ret.Add(column);
            return ret;
        }
    }
}
