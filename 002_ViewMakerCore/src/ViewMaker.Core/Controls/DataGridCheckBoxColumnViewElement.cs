using System;
using Sys = System;
using Win = System.Windows;
using Cnt = System.Windows.Controls;
using Doc = System.Windows.Documents;
using Input = System.Windows.Input;
using Media = System.Windows.Media;
using Imaging = System.Windows.Media.Imaging;
using Col = System.Collections.Generic;
using Linq = System.Linq;
using Txt = System.Text;
using Obs = System.Collections.ObjectModel;
using Img = System.Windows.Controls.Image;
using Conf = System.Configuration;
using System.Collections.Generic;
using N = System.Linq.Enumerable;

namespace ViewMaker.Core.Controls {
    public class DataGridCheckBoxColumnViewElement : DataGridColumnViewElement {
        public class Properties : DataGridColumnViewElement.Properties {
            public const string IsThreeState = "IsThreeState";
        }

        public Sys.Nullable<bool> IsThreeState { get; set; }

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

            if (IsThreeState.HasValue)
                column.SetAttribute(Properties.IsThreeState, IsThreeState.ToString());

            ApplyBaseProperty(column);
            ret.Add(column);
            return ret;
        }
    }
}
