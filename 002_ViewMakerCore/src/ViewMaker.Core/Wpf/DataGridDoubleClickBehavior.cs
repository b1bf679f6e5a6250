/*
 * An attached command property that runs a command when a `DataGrid` row is double-clicked,
 * passing the row's data item as the parameter. Setting the command from null to a value
 * subscribes to row loading and unloading, so each row gets a double-click handler while it is in
 * use. The handler looks up the owning grid and reads the command at click time, so replacing one
 * non-null command with another needs no resubscription.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

namespace ViewMaker.Core.Wpf
{
    public static class DataGridDoubleClickBehavior
    {
        /// <summary>
        /// Registered as attached so it can be set from XAML on any `DataGrid`. The change callback
        /// does the event wiring.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command",
            typeof(ICommand),
            typeof(DataGridDoubleClickBehavior),
            new PropertyMetadata(CommandCallback));

        public static ICommand GetCommand(DataGrid obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(DataGrid obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var dataGrid = obj as DataGrid;
            if (dataGrid != null)
            {
                // Only transitions to or from null change the subscriptions, so a grid is never
                // subscribed twice.
                if (args.OldValue == null && args.NewValue != null)
                {
                    dataGrid.LoadingRow += dataGrid_LoadingRow;
                    dataGrid.UnloadingRow += dataGrid_UnloadingRow;
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    dataGrid.LoadingRow -= dataGrid_LoadingRow;
                    dataGrid.UnloadingRow -= dataGrid_UnloadingRow;
                }
            }
        }
        /// <summary>
        /// Rows are created and reused as they load, so the handler is attached per row on load and
        /// removed on unload.
        /// </summary>
        static void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseDoubleClick += DataGridRowMouseDoubleClickHandler;
        }
        static void dataGrid_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseDoubleClick -= DataGridRowMouseDoubleClickHandler;
        }
        /// <summary>
        /// The command is read from the grid at click time, and the row's `Item` is passed as the
        /// parameter.
        /// </summary>
        static void DataGridRowMouseDoubleClickHandler(object sender, MouseButtonEventArgs e)
        {
            var row = sender as DataGridRow;
            var grid = GetParentDataGrid(row);
            var cmd = (ICommand)grid.GetValue(CommandProperty);
            if (cmd != null) cmd.Execute(row.Item);
        }

        /// <summary>
        /// Climbs visual parents recursively until it reaches a `DataGrid`; it returns null if the
        /// tree root is reached first.
        /// </summary>
        private static DataGrid GetParentDataGrid(DependencyObject obj)
        {
            if (obj == null) return null;
            var parent = VisualTreeHelper.GetParent(obj);
            if (parent is DataGrid) return (DataGrid)parent;
            else return GetParentDataGrid(parent);
            
        }
    }
}
