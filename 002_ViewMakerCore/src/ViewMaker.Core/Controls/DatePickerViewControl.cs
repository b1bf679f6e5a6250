/*
 * Builds the XAML for a date picker field. CreateXaml starts from the nodes the base class returns
 * and creates a DatePicker element. It attaches a style resource if one exists, binds SelectedDate
 * to the item's bind path and writes the chosen date format if one is set. It then applies the
 * base properties and appends the picker after the base nodes. SelectedDateFormat is edited
 * through a combo box whose items come from SelectedDateFormatList.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ViewMaker.Core.Controls
{
    public class DatePickerViewControl : HeaderViewControl
    {
        private string _selectedDateFormat;

        [ViewProperty("ItemsSource", "SelectedDateFormatList")]
        [View(ViewControlType.ComboBox)]
        public string SelectedDateFormat
        {
            get { return _selectedDateFormat; }
            set { _selectedDateFormat = value; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public string[] SelectedDateFormatList
        {
            // A new two-entry array is built on every read; the property is hidden from browsing
            // and skipped by XML serialization, so it only feeds the combo box.
            get { return new string[] { "Short", "Long" }; }
        }

        public DatePickerViewControl()
        {
            ControlType = ViewControlType.DatePicker;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent)
        {
            List<XamlNode> retval = base.CreateXaml(parent);

            XamlNode picker = parent.CreateElement("DatePicker");

            XamlNode style = CreateStyle(picker, "DatePickerTextBox");
            // CreateStyle may return null, in which case no DatePicker.Resources element is
            // written at all.
            if (style != null)
                picker.AddElement("DatePicker.Resources").AppendChild(style);

            SetBindingAttribute(picker, "SelectedDate", Item.BindPath, Item.IsOneWay);

            // A null or empty format leaves the attribute off, so the DatePicker's own default
            // format applies.
            if (!string.IsNullOrEmpty(SelectedDateFormat))
                picker.SetAttribute("SelectedDateFormat", SelectedDateFormat);

            ApplyBaseProperty(picker);
            retval.Add(picker);
            return retval;
        }

        public class Properties : HeaderViewControl.Properties
        {
            public const string SelectedDateFormat = "SelectedDateFormat";
        }
    }
}
