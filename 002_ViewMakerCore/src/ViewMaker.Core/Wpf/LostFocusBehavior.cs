/*
 * An attached command property that runs a command with a null parameter whenever `LostFocus` is
 * raised on a `UIElement`. `LostFocus` is a bubbling routed event, so focus leaving any descendant
 * also triggers the command. The handler reads the current value at event time, so swapping one
 * non-null command for another needs no resubscription.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ViewMaker.Core.Wpf
{
    public static class LostFocusBehavior
    {

        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command",
            typeof(ICommand),
            typeof(LostFocusBehavior),
            new PropertyMetadata(CommandCallback)
        );

        public static ICommand GetCommand(UIElement obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(UIElement obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var element = obj as UIElement;
            if (element != null)
            {
                // Subscription changes only when the command becomes set or cleared, so a second
                // non-null assignment adds no duplicate handler.
                if (args.OldValue == null && args.NewValue != null)
                {
                    element.LostFocus += ElementLostFocusHandler;
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    element.LostFocus -= ElementLostFocusHandler;
                }
            }
        }

        private static void ElementLostFocusHandler(object sender, RoutedEventArgs e)
        {
            var element = sender as UIElement;
            var command = (ICommand)element.GetValue(CommandProperty);
            if (command != null) command.Execute(null);
        }

    }
}
