/*
 * Builds the XAML node for a WPF ComboBox from this control's settings and appends it after the
 * nodes returned by the base class's CreateXaml. An editable combo binds Text to Item.BindPath and
 * sets IsEditable; otherwise BindSelectedItem is called instead. Static String items, a
 * ComboBoxItem style, a selection-changed behavior and a delete-key attached property are each
 * added only when their setting calls for them. ApplyBaseProperty runs last, just before the node
 * joins the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;

namespace ViewMaker.Core.Controls
{
    public class ComboBoxViewControl : ListViewControl
    {
        private bool _isEditable;

        public bool IsEditable
        {
            get { return _isEditable; }
            set { _isEditable = value; }
        }

        private bool _enableSetNullByDel;

        [Display(Description = "enable to set null value by delete key")]
        public bool EnableSetNullByDel
        {
            get { return _enableSetNullByDel; }
            set { _enableSetNullByDel = value; }
        }


        public ComboBoxViewControl()
        {
            ControlType = ViewControlType.ComboBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> retval = base.CreateXaml(parent);

            XamlNode combo = parent.CreateElement("ComboBox");

            // Text binding and BindSelectedItem are exclusive: an editable combo gets only the
            // Text binding. IsEditable.ToString() here is always "True".
            if (IsEditable)
            {
                SetBindingAttribute(combo, "Text", Item.BindPath, false);
                combo.SetAttribute("IsEditable", IsEditable.ToString());
            }
            else
            {
                BindSelectedItem(combo);
            }


            SetBindingAttribute(combo, "ItemsSource", ItemsSource, true);

            // Literal items are written only when ItemsList is non-empty; each entry of Items
            // becomes one system:String element holding that name, e.g. Items {"A","B"} gives two
            // String nodes under ComboBox.Items.
            if (ItemsList.Count > 0)
            {
                XamlNode comboItems = combo.AddElement("ComboBox.Items");
                foreach (string name in Items)
                {
                    XamlNode item = comboItems.CreateElement("system", "clr-namespace:System;assembly=mscorlib", "String");
                    comboItems.AppendChild(item).InnerText = name;
                }
            }


            // CreateStyle may return null; then no ComboBox.Resources element is added.
            XamlNode style = CreateStyle(combo, "ComboBoxItem");
            if (style != null)
                combo.AddElement("ComboBox.Resources").AppendChild(style);

            if (!string.IsNullOrEmpty(SelectionChangedCommand))
                AddBehavior(combo, "SelectionChangedBehavior", SelectionChangedCommand);

            // Set as an attached property with its own vg namespace mapping, so the markup carries
            // it only when EnableSetNullByDel is true.
            if (EnableSetNullByDel)
                combo.SetAttribute("vg:ComboBoxDelKeyBehavior.IsEnabled", "clr-namespace:ViewMaker.Core.Wpf;assembly=ViewMaker.Core", "true");

            ApplyBaseProperty(combo);
            retval.Add(combo);
            return retval;
        }

        /// <summary>
        /// String constants equal to this class's property names, added to those inherited from
        /// ListViewControl.Properties.
        /// </summary>
        public class Properties : ListViewControl.Properties
        {
            public const string IsEditable = "IsEditable";
            public const string EnableSetNullByDel = "EnableSetNullByDel";
        }
    }
}
