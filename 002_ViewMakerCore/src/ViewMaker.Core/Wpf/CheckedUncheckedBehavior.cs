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
            var t = obj as ToggleButton;
            if (t != null)
            {
                if (args.OldValue == null && args.NewValue != null)
                {
                    t.Checked += CheckedUncheckedHandler;
                    t.Unchecked += CheckedUncheckedHandler;
                }
                else if (args.OldValue != null && args.NewValue == null)
                {
                    t.Checked -= CheckedUncheckedHandler;
                    t.Unchecked -= CheckedUncheckedHandler;
                }
            }
        }

        private static void CheckedUncheckedHandler(object sender, RoutedEventArgs e)
        {
            var t = e.OriginalSource as ToggleButton;
            if (t != sender) return;

            var c = (ICommand) t.GetValue(CommandProperty);
            if (c != null)
                c.Execute(null);
        }
    }
}
