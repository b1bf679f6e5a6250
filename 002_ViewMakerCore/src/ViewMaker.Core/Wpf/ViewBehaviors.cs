/*
 * Defines two attached properties that run an ICommand with a null parameter when a
 * FrameworkElement is unloaded or loaded. Setting a command where none was set subscribes the
 * matching handler. Clearing it back to null unsubscribes the handler. Replacing one command with
 * another leaves the subscription as it is. The handler reads the property when the event fires,
 * so the newer command runs. LoadBehavior also runs the command at once if the element is already
 * loaded.
 */
using System.Windows;
using System.Windows.Input;
using System.Xaml;
using System.Windows.Controls;

namespace ViewMaker.Core.Wpf
{
    public static class UnloadBehavior
    {
        public static ICommand GetCommand(FrameworkElement obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(FrameworkElement obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(UnloadBehavior), new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement ctrl = obj as FrameworkElement;
            if (ctrl != null)
            {
                if (args.OldValue == null && args.NewValue != null)
                {
                    // The handler is added only on the null to non-null change, so setting the
                    // property repeatedly does not stack handlers.
                    ctrl.Unloaded += new RoutedEventHandler(UnloadedHandler);
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    // Removal matches the handler added above because both delegates wrap the same
                    // static method.
                    ctrl.Unloaded -= new RoutedEventHandler(UnloadedHandler);
                }
            }
        }

        private static void UnloadedHandler(object sender, RoutedEventArgs e)
        {
            // The element is taken from OriginalSource, and the command is read at event time
            // rather than captured at subscription time.
            FrameworkElement ctrl = e.OriginalSource as FrameworkElement;
            ICommand command = (ICommand)ctrl.GetValue(CommandProperty);
            if (command != null)
                command.Execute(null);
        }
    }

    public static class LoadBehavior
    {
        public static ICommand GetCommand(FrameworkElement obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(FrameworkElement obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(LoadBehavior), new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FrameworkElement ctrl = obj as FrameworkElement;
            if (ctrl != null)
            {
                // NewValue is cast directly; it is only used below when it is not null.
                ICommand command = (ICommand)args.NewValue;
                if (args.OldValue == null && args.NewValue != null)
                {
                    ctrl.Loaded += new RoutedEventHandler(LoadedHandler);
                    // Loaded has already fired for an element that is loaded, so the command is
                    // run here instead of waiting for the event.
                    if (ctrl.IsLoaded) command.Execute(null);
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    ctrl.Loaded -= new RoutedEventHandler(LoadedHandler);
                }
            }
        }

        private static void LoadedHandler(object sender, RoutedEventArgs e)
        {
            FrameworkElement ctrl = e.OriginalSource as FrameworkElement;
            // The current property value is read here, so a command swapped in after subscription
            // is the one executed.
            ICommand command = (ICommand)ctrl.GetValue(CommandProperty);
            if (command != null)
                command.Execute(null);
        }
    }
}
