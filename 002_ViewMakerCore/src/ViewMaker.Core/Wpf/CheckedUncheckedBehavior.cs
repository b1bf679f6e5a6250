/*
 * Attached Command property for toggle buttons that runs the command whenever the button becomes
 * checked or unchecked.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ViewMaker.Core.Wpf
{
    public static class CheckedUncheckedBehavior
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof (ICommand), typeof (CheckedUncheckedBehavior),
                new PropertyMetadata(CommandCallback));

        public static ICommand GetCommand(ToggleButton obj)
        {
            return (ICommand) obj.GetValue(CommandProperty);
        }

        public static void SetCommand(ToggleButton obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var toggleButton = obj as ToggleButton;
            if (toggleButton != null)
            {
                // Handlers are attached when a command first appears and removed when it is
                // cleared; swapping one command for another keeps the subscription, and the
                // handler reads the current value each time.
                if (args.OldValue == null && args.NewValue != null)
                {
                    toggleButton.Checked += CheckedUncheckedHandler;
                    toggleButton.Unchecked += CheckedUncheckedHandler;
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    toggleButton.Checked -= CheckedUncheckedHandler;
                    toggleButton.Unchecked -= CheckedUncheckedHandler;
                }
            }
        }

        private static void CheckedUncheckedHandler(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked are routed events, so one raised by a nested toggle button can
            // reach this button; only events from the sender itself run the command.
            var toggleButton = e.OriginalSource as ToggleButton;
            if (toggleButton != sender) return;

            var command = (ICommand) toggleButton.GetValue(CommandProperty);
            // The command is run with a null parameter.
            if (command != null)
                command.Execute(null);
        }
    }
}
