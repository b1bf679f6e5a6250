/*
 * Maps each ViewControlType value to a new view element and to a list of extra properties found by
 * reflection on a matching WPF control class. The public GetAdditionalProperties chooses that WPF
 * class and passes it, with the view-element class, to a private overload that reads the WPF
 * class's public static DependencyProperty fields. Names the view-element class already exposes as
 * public properties, and names in a small exclusion list, are dropped, so only properties it does
 * not model itself are returned. Values with no case fall back to NoneViewControl or to an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Reflection;

namespace ViewMaker.Core.Controls
{
    public static class ViewControlTypeExtension
    {
        /// <summary>
        /// Names dropped from every result after the "Property" suffix is stripped, whatever the
        /// control type.
        /// </summary>
        private static string[] exceptAdditionalProperties = { "Name" };

        /// <summary>
        /// Builds a new instance on every call, so each caller gets its own element. A value with
        /// no case gets the same result as None.
        /// </summary>
        public static ViewElement Create(this ViewControlType controlType)
        {
            switch (controlType)
            {
                case ViewControlType.None:
                    return new NoneViewControl();
                case ViewControlType.Label:
                    return new LabelViewControl();
                case ViewControlType.TextBox:
                    return new TextBoxViewControl();
                case ViewControlType.ComboBox:
                    return new ComboBoxViewControl();
                case ViewControlType.ListBox:
                    return new ListBoxViewControl();
                case ViewControlType.RadioButtonList:
                    return new RadioButtonListViewControl();
                case ViewControlType.ItemsControl:
                    return new ItemsControlViewControl();
                case ViewControlType.CheckBox:
                    return new CheckBoxViewControl();
                case ViewControlType.DatePicker:
                    return new DatePickerViewControl();
                case ViewControlType.Button:
                    return new ButtonViewControl();
                case ViewControlType.Hyperlink:
                    return new HyperlinkViewControl();
                case ViewControlType.Canvas:
                    return new CanvasViewControl();
                case ViewControlType.StackPanel:
                    return new StackPanelViewControl();
                case ViewControlType.Grid:
                    return new GridViewControl();
                case ViewControlType.DataGrid:
                    return new DataGridViewControl();
                case ViewControlType.DataGridTextColumn:
                    return new DataGridTextColumnViewElement();
                case ViewControlType.DataGridCheckBoxColumn:
                    return new DataGridCheckBoxColumnViewElement();
                case ViewControlType.DataGridComboBoxColumn:
                    return new DataGridComboBoxColumnViewElement();
                case ViewControlType.TreeView:
                    return new TreeViewControl();
                case ViewControlType.TabControl:
                    return new TabControlViewControl();
                case ViewControlType.Literal:
                    return new LiteralViewControl();
                case ViewControlType.UserControl:
                    return new UserControlViewControl();
                default:
                    return new NoneViewControl();
            }
        }

        /// <summary>
        /// Pairs each view control type with the WPF class whose dependency properties it may
        /// carry. Several pairs are not one-to-one: Hyperlink uses Label, RadioButtonList uses
        /// RadioButton, and None and Literal both use UIElement. A value with no case returns an
        /// empty list rather than throwing.
        /// </summary>
        public static List<Tuple<string, Type>> GetAdditionalProperties(this ViewControlType controlType)
        {
            switch (controlType)
            {
                case ViewControlType.None:
                    return GetAdditionalProperties(typeof(NoneViewControl), typeof(UIElement));
                case ViewControlType.Label:
                    return GetAdditionalProperties(typeof(LabelViewControl), typeof(Label));
                case ViewControlType.TextBox:
                    return GetAdditionalProperties(typeof(TextBoxViewControl), typeof(TextBox));
                case ViewControlType.ComboBox:
                    return GetAdditionalProperties(typeof(ComboBoxViewControl), typeof(ComboBox));
                case ViewControlType.ListBox:
                    return GetAdditionalProperties(typeof(ListBoxViewControl), typeof(ListBox));
                case ViewControlType.RadioButtonList:
                    return GetAdditionalProperties(typeof(RadioButtonListViewControl), typeof(RadioButton));
                case ViewControlType.ItemsControl:
                    return GetAdditionalProperties(typeof(ItemsControlViewControl), typeof(ItemsControl));
                case ViewControlType.CheckBox:
                    return GetAdditionalProperties(typeof(CheckBoxViewControl), typeof(CheckBox));
                case ViewControlType.DatePicker:
                    return GetAdditionalProperties(typeof(DatePickerViewControl), typeof(DatePicker));
                case ViewControlType.Button:
                    return GetAdditionalProperties(typeof(ButtonViewControl), typeof(Button));
                case ViewControlType.Hyperlink:
                    return GetAdditionalProperties(typeof(HyperlinkViewControl), typeof(Label));
                case ViewControlType.Canvas:
                    return GetAdditionalProperties(typeof(CanvasViewControl), typeof(Canvas));
                case ViewControlType.StackPanel:
                    return GetAdditionalProperties(typeof(StackPanelViewControl), typeof(StackPanel));
                case ViewControlType.Grid:
                    return GetAdditionalProperties(typeof(GridViewControl), typeof(Grid));
                case ViewControlType.DataGrid:
                    return GetAdditionalProperties(typeof(DataGridViewControl), typeof(DataGrid));
                case ViewControlType.DataGridTextColumn:
                    return GetAdditionalProperties(typeof(DataGridTextColumnViewElement), typeof(DataGridTextColumn));
                case ViewControlType.DataGridCheckBoxColumn:
                    return GetAdditionalProperties(typeof(DataGridCheckBoxColumnViewElement), typeof(DataGridCheckBoxColumn));
                case ViewControlType.DataGridComboBoxColumn:
                    return GetAdditionalProperties(typeof(DataGridComboBoxColumnViewElement), typeof(DataGridComboBoxColumn));
                case ViewControlType.TreeView:
                    return GetAdditionalProperties(typeof(TreeViewControl), typeof(TreeView));
                case ViewControlType.TabControl:
                    return GetAdditionalProperties(typeof(TabControlViewControl), typeof(TabControl));
                case ViewControlType.Literal:
                    return GetAdditionalProperties(typeof(LiteralViewControl), typeof(UIElement));
                case ViewControlType.UserControl:
                    return GetAdditionalProperties(typeof(UserControlViewControl), typeof(UserControl));
                default:
                    return new List<Tuple<string, Type>>();
            }
        }

        /// <summary>
        /// Returns (name, value type) pairs in field-name order. The scan runs only when
        /// controlType derives from DependencyObject; any other type yields an empty list.
        /// </summary>
        private static List<Tuple<string, Type>> GetAdditionalProperties(Type viewControlType, Type controlType)
        {
            List<Tuple<string, Type>> retval = new List<Tuple<string, Type>>();

            if (typeof(DependencyObject).IsAssignableFrom(controlType))
            {
                // With Static, FlattenHierarchy also returns public static fields declared on base
                // classes, so ComboBox yields the fields it inherits from Selector, ItemsControl,
                // Control and further up. Filtering on field type keeps only DependencyProperty
                // fields, so RoutedEvent fields and DependencyPropertyKey fields drop out.
                var props = controlType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                    .Where(x => typeof(DependencyProperty).IsAssignableFrom(x.FieldType))
                    .OrderBy(x => x.Name);

                foreach (var prop in props)
                {
                    // Strips the usual suffix, e.g. "MaxDropDownHeightProperty" becomes
                    // "MaxDropDownHeight"; a field without the suffix keeps its full name.
                    string name = prop.Name.EndsWith("Property") ? prop.Name.Substring(0, prop.Name.Length - "Property".Length) : prop.Name;

                    if (exceptAdditionalProperties.Any(x => x == name)) continue;
                    // GetProperties() returns all public properties, inherited ones included, so
                    // anything the view element already models is skipped; for ComboBox,
                    // "IsEditable" is dropped because ComboBoxViewControl has an IsEditable
                    // property.
                    if (viewControlType.GetProperties().Any(x => x.Name == name)) continue;

                    // GetValue(null) reads the static field. The caller gets the registered value
                    // type rather than the field type, e.g. System.Double for MaxDropDownHeight.
                    DependencyProperty field = (DependencyProperty)prop.GetValue(null);
                    retval.Add(new Tuple<string, Type>(name, field.PropertyType));
                }
            }

            return retval;
        }
    }
}
