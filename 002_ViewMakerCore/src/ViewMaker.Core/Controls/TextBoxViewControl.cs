/*
 * Describes a text box in a generated view and produces its XAML after whatever nodes the base
 * header control returns. CreateXaml maps each setting onto TextBox attributes: read-only and
 * multiline flags, a Text binding built from the item's path plus optional format and null
 * handling, text alignment, and behaviors that run named commands on losing focus or pressing
 * Enter.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;

namespace ViewMaker.Core.Controls {
    public class TextBoxViewControl : HeaderViewControl {
        public class Properties : HeaderViewControl.Properties {
            public const string StringFormat = "StringFormat";
            public const string IsReadOnly = "IsReadOnly";
            public const string IsMultiline = "IsMultiline";
            public const string IsEmptyAsNull = "IsEmptyAsNull";
            public const string TextAlignment = "TextAlignment";
            public const string LostFocusCommand = "LostFocusCommand";
            public const string EnterKeyCommand = "EnterKeyCommand";
        }

        public string StringFormat { get; set; }

        [DefaultValue(false)]
        public bool IsReadOnly { get; set; }

        [DefaultValue(false)]
        public bool IsMultiline { get; set; }

        [DefaultValue(false)]
        public bool IsEmptyAsNull { get; set; }

        [View(ViewControlType.ComboBox)]
        [Display(Name = "Text Align", Description = "Text Alignment" , GroupName = LayoutGroup)]
        [ViewProperty("ItemsSource", "HorizontalAlignmentList")]
        public LayoutHorizontalAlignment? TextAlignment { get; set; }

        [Display(GroupName = CommandGroup)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        [ViewProperty("IsEditable", true)]
        public string LostFocusCommand { get; set; }

        [Display(GroupName = CommandGroup)]
        [ViewProperty("IsEditable", true)]
        [View(ViewControlType.ComboBox)]
        [ViewProperty("ItemsSource", "Item.CommandList")]
        public string EnterKeyCommand { get; set; }

        public TextBoxViewControl()
            : base() {
            ControlType = ViewControlType.TextBox;
        }

        public override List<XamlNode> CreateXaml(XamlNode parent) {
            var ret = base.CreateXaml(parent);
            var control = parent.CreateElement("TextBox");

            if(IsReadOnly)
                control.SetAttribute(Properties.IsReadOnly, IsReadOnly.ToString());

            // Multiline turns on wrapping, lets Return insert new lines, and shows a vertical
            // scroll bar only when the text overflows.
            if (IsMultiline) {
                control.SetAttribute("TextWrapping", "Wrap");
                control.SetAttribute("AcceptsReturn", "True");
                control.SetAttribute(
                    "VerticalScrollBarVisibility", "Auto");
            }

            // The binding string grows in steps; with BindPath "Price", a StringFormat and
            // IsEmptyAsNull true it reads "Price, StringFormat=..., TargetNullValue=''", the
            // format text coming from GetStringFormat.
            if (!string.IsNullOrEmpty(Item.BindPath)) {
                var pathPrm = Item.BindPath;
                if (!string.IsNullOrEmpty(StringFormat))
                    pathPrm += ", StringFormat=" + GetStringFormat(StringFormat);

                // With TargetNullValue set to an empty string, a null source shows as an empty box
                // and clearing the box writes null back to the source.
                if (IsEmptyAsNull)
                    pathPrm += ", TargetNullValue=''";

                SetBindingAttribute(
                    control, "Text", pathPrm, Item.IsOneWay);
            }

            // WPF's TextAlignment has no Stretch, so Stretch maps to Justify; other values are
            // written by name.
            if (TextAlignment.HasValue)
                control.SetAttribute(Properties.TextAlignment, TextAlignment == LayoutHorizontalAlignment.Stretch ? "Justify" : TextAlignment.ToString());

            // Each command behavior is attached only when a name is given, and both may be set at
            // once.
            if (!string.IsNullOrEmpty(LostFocusCommand))
                AddBehavior(control, "LostFocusBehavior", LostFocusCommand);

            if (!string.IsNullOrEmpty(EnterKeyCommand))
                AddBehavior(control, "EnterKeyBehavior", EnterKeyCommand);

            ApplyBaseProperty(control);
            ret.Add(control);
            return ret;
        }
    }
}
