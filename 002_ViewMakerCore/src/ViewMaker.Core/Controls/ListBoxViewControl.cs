/*
 * Builds the XAML for a WPF ListBox and appends it after the nodes from the base class's
 * CreateXaml. The element binds ItemsSource and its selected item, lists literal String items when
 * ItemsList is non-empty, and adds a selection-changed behavior when a command is named. Unlike
 * the combo box, it has no editable mode and no item style.
 */
using System;
using System.Collections.Generic;

namespace ViewMaker.Core.Controls
{
    public class ListBoxViewControl : ListViewControl
    {
        public ListBoxViewControl()
        {
            ControlType = ViewControlType.ListBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> retval = base.CreateXaml(parent);

            XamlNode list = parent.CreateElement("ListBox");

            SetBindingAttribute(list, "ItemsSource", ItemsSource, true);
            BindSelectedItem(list);

            if (ItemsList.Count > 0)
            {
                XamlNode lstItems = list.AddElement("ListBox.Items");
                foreach (string name in Items)
                {
                    XamlNode item = lstItems.CreateElement("system", "clr-namespace:System;assembly=mscorlib", "String");
                    lstItems.AppendChild(item).InnerText = name;
                }
            }

            if (!string.IsNullOrEmpty(SelectionChangedCommand))
                AddBehavior(list, "SelectionChangedBehavior", SelectionChangedCommand);

            ApplyBaseProperty(list);

            // The ListBox comes after any nodes the base call returned.
            retval.Add(list);

            return retval;
        }
    }
}
