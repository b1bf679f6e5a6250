/*
 * Attached properties that let XAML hook control events without code-behind. Setting a command on
 * a TreeView runs that command with the newly selected item each time the selection changes, and
 * enabling the flag on a Hyperlink opens its address with the system's default handler when
 * clicked. Each callback subscribes or unsubscribes its event handler as the property value
 * changes.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;

namespace ViewMaker.Core.Wpf {
    public static class TreeViewSelectedItemChangedBehavior {
        /// <summary>
        /// Command Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command",
                typeof(ICommand),
                typeof(TreeViewSelectedItemChangedBehavior),
                new PropertyMetadata(CommandCallback));

        /// <summary>
        /// Gets the Command property from an object.
        /// </summary>
        public static ICommand GetCommand(TreeView obj) {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        /// <summary>
        /// Sets the Command property to an object
        /// </summary>
        public static void SetCommand(TreeView obj, ICommand value) {
            obj.SetValue(CommandProperty, value);
        }

        /// <summary>
        /// A callback that gets called whenever the TreeView Attached Properties Usage 
        /// Command Attached Dependency Property Value changes
        /// </summary>
        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            var treeView = obj as TreeView;
            if (treeView != null) {

                // Subscription changes only on null to non-null and back; replacing one command
                // with another keeps the single handler, which reads the current command when the
                // event fires.
                if (args.OldValue == null && args.NewValue != null) {
                    treeView.SelectedItemChanged += SelectedItemChangedHandler;
                }
                else if (args.OldValue != null && args.NewValue == null) {
                    treeView.SelectedItemChanged -= SelectedItemChangedHandler;
                }
            }
        }

        /// <summary>
        /// Handle the SelectedItemChanged event and Run the Command.
        /// </summary>
        private static void SelectedItemChangedHandler(object sender, RoutedPropertyChangedEventArgs<object> e) {
            var treeView = e.OriginalSource as TreeView;
            var command = (ICommand)treeView.GetValue(CommandProperty);
            // The command receives the newly selected item as its parameter; with no command set
            // nothing runs.
            if (command != null)
                command.Execute(e.NewValue);
        }
    }

    public static class RequestNavigateBehavior {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled",
                typeof(bool), typeof(RequestNavigateBehavior),
                new PropertyMetadata(IsEnabledCallback));

        public static bool GetIsEnabled(Hyperlink obj) {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(Hyperlink obj, bool value) {
            obj.SetValue(IsEnabledProperty, value);
        }

        /// <summary>
        /// The property defaults to false and the callback runs only on a real change, so setting
        /// true adds the handler once and setting false removes it.
        /// </summary>
        private static void IsEnabledCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            var hyperlink = obj as Hyperlink;
            if (hyperlink != null) {
                if ((bool)args.OldValue) {
                    hyperlink.RequestNavigate -= RequestNavigateHandler;
                }
                if ((bool)args.NewValue) {
                    hyperlink.RequestNavigate += RequestNavigateHandler;
                }
            }
        }

        static void RequestNavigateHandler(object sender, RequestNavigateEventArgs e) {
            // opens the url with the default handler
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            // Marking the event handled stops it routing further, so the hosting window or frame
            // does not also try to navigate to the address.
            e.Handled = true;
        }
    }
}
