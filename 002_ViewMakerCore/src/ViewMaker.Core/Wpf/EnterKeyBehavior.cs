/*
 * An attached command property that runs a command when Enter is pressed anywhere inside a
 * `FrameworkElement`. It listens on `PreviewKeyDown`, which tunnels from the outer element down,
 * so it sees the key before the focused child handles it. When the key comes from a `TextBox`, the
 * box's `Text` binding is pushed to its source first; a `TextBox` binding normally updates only on
 * losing focus, so the command would otherwise see the previous value. The command runs with a
 * null parameter.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ViewMaker.Core.Wpf
{
    public static class EnterKeyBehavior
    {

        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command",
            typeof(ICommand),
            typeof(EnterKeyBehavior),
            new PropertyMetadata(CommandCallback));

        public static ICommand GetCommand(FrameworkElement obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        public static void SetCommand(FrameworkElement obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        private static void CommandCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var element = obj as FrameworkElement;
            if (element != null)
            {
                // Only transitions to or from null subscribe or unsubscribe, so repeated non-null
                // assignments never stack handlers.
                if (args.OldValue == null && args.NewValue != null)
                {
                    element.PreviewKeyDown += ElementKeyDown;
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    element.PreviewKeyDown -= ElementKeyDown;
                }
            }
        }


        private static void ElementKeyDown(object sender, KeyEventArgs e)
        {
            // `Key.Return` and `Key.Enter` are the same value, so this accepts the Enter key.
            if (e.Key != Key.Return) return;
            var txt = e.OriginalSource as TextBox;
            if( txt!=null)
            {
                var binding = txt.GetBindingExpression(TextBox.TextProperty);
                if (binding != null ) binding.UpdateSource();
            }
            var ele = sender as FrameworkElement;
            var command = (ICommand)ele.GetValue(CommandProperty);
            if (command != null) command.Execute(null);
        }

    }
}
