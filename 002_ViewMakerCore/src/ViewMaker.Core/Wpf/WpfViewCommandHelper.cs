/*
 * Carries out view commands raised by a view model on the WPF element it is attached to. It is
 * exported to MEF as non-shared, so each import gets its own helper. Attach remembers the element,
 * takes the view model from the DataContext unless one was set earlier, and subscribes to
 * ViewCommandNotified. Unloaded and Loaded then remove and restore that subscription. The handler
 * maps each command to window calls, a stack of wait cursors, binding validation, message boxes or
 * file dialogs. WpfFrameworkExtension supplies the visual-tree walks used for validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;
using Microsoft.Win32;

namespace ViewMaker.Core.Wpf
{
    [Export(typeof(IViewCommandHelper))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class WpfViewCommandHelper : IViewCommandHelper
    {
        /// <summary>
        /// Cursors saved by BeginCommand and restored in reverse order by EndCommand. Example:
        /// Begin, Begin, End, End leaves the element's original cursor in place.
        /// </summary>
        Stack<Cursor> oldCursors;
        FrameworkElement content;

        public IViewCommand ViewModel { get; set; }


        public WpfViewCommandHelper()
        {
            oldCursors = new Stack<Cursor>();
        }

        public void Attach(FrameworkElement control)
        {
            content = control;

            // A ViewModel set before Attach is kept. If the DataContext is not an IViewCommand,
            // nothing is subscribed.
            if (this.ViewModel == null)
                this.ViewModel = content.DataContext as IViewCommand;

            if (this.ViewModel != null)
                this.ViewModel.ViewCommandNotified += new EventHandler<ViewCommandEventArgs>(viewModel_ViewCommandNotified);

            // Unloaded drops the subscription. Loaded first detaches, then subscribes, so the
            // subscription made in Attach is not doubled when the element loads afterward.
            content.Unloaded += (sender, e) => { this.Detach(); };
            content.Loaded += (sender, e) =>
            {
                this.Detach();
                if (this.ViewModel != null)
                    this.ViewModel.ViewCommandNotified += new EventHandler<ViewCommandEventArgs>(viewModel_ViewCommandNotified);
            };
        }

        /// <summary>
        /// Removing a new delegate instance works because delegates compare equal when they have
        /// the same target and method.
        /// </summary>
        public void Detach()
        {
            if (this.ViewModel != null)
                this.ViewModel.ViewCommandNotified -= new EventHandler<ViewCommandEventArgs>(viewModel_ViewCommandNotified);
        }

        void viewModel_ViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            // If the element is not inside a Window, the Show, ShowDialog and Close commands are
            // ignored.
            Window window = Window.GetWindow(content);

            if (window != null)
            {
                if (e.Command == ViewCommands.Show)
                    window.Show();
                if (e.Command == ViewCommands.ShowDialog)
                    window.ShowDialog();
                if (e.Command == ViewCommands.Close)
                    window.Close();
            }

            if (content == null) return;


            if (e.Command == ViewCommands.BeginCommand)
            {
                // The current cursor is saved before showing the wait cursor, so EndCommand can
                // put it back.
                this.oldCursors.Push(content.Cursor);
                content.Cursor = System.Windows.Input.Cursors.Wait;
            }

            if (e.Command == ViewCommands.EndCommand)
            {
                // Popping only from a non-empty stack lets an unmatched EndCommand pass without
                // throwing. An Exception passed as the parameter is reported in a message box.
                if (oldCursors.Count > 0) content.Cursor = oldCursors.Pop();
                Exception ex = e.Parameter as Exception;
                if (ex != null)
                {
                    MessageBox.Show(ex.Message, "Error");
                }
            }

            if (e.Command == ViewCommands.Validate)
            {
                // Pending values from two-way bindings inside the named area (or the whole element
                // when AreaName is null) are pushed to their sources first. IsValid is then false
                // if any enabled element in that area has a validation error.
                var info = (ValidateViewCommandInfo)e.Parameter;
                content.UpdateBindingSource(info.AreaName);
                info.IsValid = !content.HasErrorChildren(info.AreaName);
            }

            if (e.Command == ViewCommands.ShowMessage)
            {
                var info = (ShowMessageViewCommandInfo)e.Parameter;
                switch (info.Style)
                {
                    // The Ok style always reports true. Any style other than Ok or OkCancel throws
                    // NotImplementedException.
                    case MessageBoxStyle.Ok:
                        MessageBox.Show(info.Message, info.Title, MessageBoxButton.OK);
                        info.Result = true;
                        break;
                    case MessageBoxStyle.OkCancel:
                        info.Result = MessageBox.Show(info.Message, info.Title, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
                        break;
                    default:
                        throw new NotImplementedException(info.Style.ToString());
                }
            }

            if (e.Command == ViewCommands.ShowOpenFile)
            {
                var info = (SelectFileViewCommandInfo)e.Parameter;
                var dialog = new OpenFileDialog();
                dialog.Filter = info.Filter;
                bool? result = dialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // The stream is opened read-only and handed back through info; this helper
                    // never closes it. A cancelled dialog yields null.
                    info.FileStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read);
                }
                else
                {
                    info.FileStream = null;
                }

                // Reapplies the element's current cursor to the mouse after the dialog closes.
                Mouse.SetCursor(content.Cursor);                
            }
            else if (e.Command == ViewCommands.ShowSaveFile)
            {
                var info = (SelectFileViewCommandInfo)e.Parameter;
                var dialog = new SaveFileDialog();
                dialog.Filter = info.Filter;
                bool? result = dialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    // FileMode.Create truncates a file that already exists.
                    info.FileStream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write);
                }
                else
                {
                    info.FileStream = null;
                }
                Mouse.SetCursor(content.Cursor);
                
            }

        }
    }


    static class WpfFrameworkExtension
    {
        /// <summary>
        /// Maps control base types to the dependency properties whose bindings validation pushes.
        /// IsAssignableFrom lets subclasses match, for example ComboBox through Selector and
        /// CheckBox through ToggleButton.
        /// </summary>
        internal static Dictionary<Type, DependencyProperty[]> targetProperty;
        static WpfFrameworkExtension()
        {
            targetProperty = new Dictionary<Type, DependencyProperty[]>();
            targetProperty.Add(typeof(TextBox), new DependencyProperty[] { TextBox.TextProperty });
            targetProperty.Add(typeof(Selector), new DependencyProperty[] { Selector.SelectedItemProperty, Selector.SelectedValueProperty });
            targetProperty.Add(typeof(ToggleButton), new DependencyProperty[] { ToggleButton.IsCheckedProperty });
            targetProperty.Add(typeof(DatePicker), new DependencyProperty[] { DatePicker.TextProperty, DatePicker.SelectedDateProperty });
        }

        /// <summary>
        /// Walks the visual tree and pushes the value of every writable binding to its source. A
        /// disabled control is skipped together with its whole subtree. Once the element named by
        /// name is reached, name becomes null, so everything below it is processed. Example: with
        /// "Detail", nothing happens until an element named Detail is found, and then all enabled
        /// descendants are updated.
        /// </summary>
        public static void UpdateBindingSource(this FrameworkElement element, string name)
        {
            Control control = element as Control;
            if (control != null && !control.IsEnabled) return;

            if (name == null || element.Name == name)
            {
                foreach (var pair in targetProperty)
                {
                    if (pair.Key.IsAssignableFrom(element.GetType()))
                    {
                        foreach (var prop in pair.Value)
                        {
                            var expression = element.GetBindingExpression(prop);
                            if (expression == null) continue;

                            var binding = expression.ParentBinding;
                            // Don't update to OneTime or OneWay binding expressions.
                            if (binding.Mode == BindingMode.OneTime || binding.Mode == BindingMode.OneWay)
                            {
                                continue;
                            }

                            // Only bindings that are neither OneTime nor OneWay get this far.
                            expression.UpdateSource();
                        }
                    }
                }
                name = null;
            }

            // Recursion reaches only FrameworkElement children; any other visual child is skipped
            // along with its descendants.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                FrameworkElement child = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                if (child != null)
                    child.UpdateBindingSource(name);
            }
        }
        
        /// <summary>
        /// Uses the same walk and naming rule as UpdateBindingSource, but reads
        /// Validation.GetHasError. It visits every child rather than stopping at the first error,
        /// and it returns true if any matched element has an error. Disabled controls and their
        /// subtrees count as error-free.
        /// </summary>
        public static bool HasErrorChildren(this FrameworkElement element, string name)
        {
            Control control = element as Control;
            if (control != null && !control.IsEnabled) return false;

            Boolean result = false;
            if (name == null || element.Name == name)
            {
                if (Validation.GetHasError(element))
                    result = true;

                name = null;
            }

            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(element); i++)
            {
                FrameworkElement child = System.Windows.Media.VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                if (child != null && child.HasErrorChildren(name))
                    result = true;
            }

            return result;
        }
    }
}
