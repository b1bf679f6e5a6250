/*
 * Lists control kinds, from plain inputs to panels, tree and tab controls and data grid column
 * types; None is first, so it is the zero value.
 */
namespace ViewMaker.Core
{
    public enum ViewControlType {
        None, Label, TextBox, ComboBox, ListBox, RadioButtonList,
        ItemsControl, CheckBox, DatePicker, Button, Hyperlink,
        Canvas, StackPanel, Grid, DataGrid, DataGridTextColumn, DataGridCheckBoxColumn, DataGridComboBoxColumn,
        TreeView, TabControl, Literal, UserControl,
    }

}
