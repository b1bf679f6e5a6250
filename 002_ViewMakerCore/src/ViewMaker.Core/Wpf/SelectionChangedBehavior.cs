/*
 * Defines an attached Command property for any Selector that runs an ICommand whenever the
 * selector's selection changes. Changing the property from null to a command subscribes the static
 * handler to SelectionChanged, and setting it back to null unsubscribes it. The handler passes the
 * newly added items as the command parameter.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace ViewMaker.Core.Wpf
{
    public static class SelectionChangedBehavior
    {
        public static ICommand GetCommand(Selector obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(Selector obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(SelectionChangedBehavior), new PropertyMetadata(new PropertyChangedCallback(CommandCallback)));

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            Selector selector = obj as Selector;
            if (selector != null)
            {
                // Swapping one command for another matches neither branch and leaves the existing
                // subscription in place; the handler reads the current value on each event, so the
                // new command is the one that runs.
                if (args.OldValue == null && args.NewValue != null)
                {
                    selector.SelectionChanged += new SelectionChangedEventHandler(SelectionChangedHandler);
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    selector.SelectionChanged -= new SelectionChangedEventHandler(SelectionChangedHandler);
                }
            }
        }

        private static void SelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so selections in nested selectors, such
            // as a ComboBox inside a ListBox item, also reach this handler; comparing
            // OriginalSource with sender ignores those.
            Selector selector = e.OriginalSource as Selector;
            if (selector != sender) return;

            ICommand command = (ICommand)selector.GetValue(CommandProperty);
            if (command != null)
                command.Execute(e.AddedItems);
        }

    }
}
