/*
 * Attached IsEnabled property for a ComboBox. Setting it to true adds a CommandBinding for
 * ApplicationCommands.Delete, whose handler clears the selection; setting it to false removes that
 * binding. One static binding instance is shared by every combo box. The Contains checks make sure
 * a box never holds it twice.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ViewMaker.Core.Wpf
{
    public static class ComboBoxDelKeyBehavior
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ComboBoxDelKeyBehavior), new PropertyMetadata(IsEnabledCallback));

        /// <summary>
        /// One instance is shared by all combo boxes, so removing it only affects the box whose
        /// CommandBindings it is removed from.
        /// </summary>
        private static readonly CommandBinding DeleteCommandBinding = new CommandBinding(ApplicationCommands.Delete, DelKeyCommand);

        public static bool GetIsEnabled(ComboBox obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(ComboBox obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        static void IsEnabledCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is ComboBox)
            {
                ComboBox cb = (ComboBox)obj;
                // The default value is false, so the first change to true skips the removal and
                // only adds the binding.
                if ((bool)args.OldValue)
                {
                    if (cb.CommandBindings.Contains(DeleteCommandBinding)) cb.CommandBindings.Remove(DeleteCommandBinding);
                }
                if ((bool)args.NewValue)
                {
                    if(!cb.CommandBindings.Contains(DeleteCommandBinding))
                        cb.CommandBindings.Add(DeleteCommandBinding);
                }
            }
        }
        static void DelKeyCommand(object sender, ExecutedRoutedEventArgs e) {
            // Acts only when the command's original source is the ComboBox itself. If the command
            // comes from a child element, nothing changes.
            ComboBox cb = e.OriginalSource as ComboBox;
            // An index of -1 means no item is selected.
            if (cb != null) cb.SelectedIndex = -1;
        }
    }
}
