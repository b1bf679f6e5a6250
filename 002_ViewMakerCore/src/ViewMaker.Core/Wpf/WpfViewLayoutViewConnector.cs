/*
 * Connects a `ContentControl` that shows a generated view to the layout editor's view model. It
 * adds a context menu for editing the layout and for viewing its XAML, layout file and saved
 * layouts. Whenever the editor's `XamlCode` changes, it re-parses the XAML into the content. It
 * mirrors the editor's `CurrentItem` by outlining the matching element with a yellow adorner and
 * showing its size. While editing is active, keyboard focus in the content selects the matching
 * editor item. Elements on a `Canvas` get a draggable thumb that moves them and writes the new
 * position back to the layout item. Setup waits until the content is loaded, and unloading
 * unsubscribes and closes the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.IO;
using System.Windows.Threading;
using ViewMaker.Core.ViewModels;
using System.Windows.Documents;
using System.Windows.Media;

namespace ViewMaker.Core.Wpf
{
    class WpfViewLayoutViewConnector : DispatcherObject
    {
        ViewLayoutViewModel editor;
        /// <summary>
        /// Editor window built in `ConnectEditor`, so it stays null until the content has loaded.
        /// </summary>
        IView view;
        ContentControl content;
        /// <summary>
        /// Set by "Edit Layout" and cleared by the editor's `Hide` command; focus-driven selection
        /// runs only while it is true.
        /// </summary>
        bool isLayoutActive = false;
        /// <summary>
        /// Static, so only the first connector created while an `Application` exists registers the
        /// process-wide error handler.
        /// </summary>
        static bool handledDispatcherUnhandledExceptionHandler = false;

        public WpfViewLayoutViewConnector(ContentControl parent, ViewLayoutViewModel editor)
        {
            this.editor = editor;
            content = parent;
            if (Application.Current != null && !handledDispatcherUnhandledExceptionHandler)
            {
                handledDispatcherUnhandledExceptionHandler = true;
                Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledExceptionHandler);
            }
            // Menus and the editor view need the loaded content, so setup runs now or is deferred
            // to `Loaded`.
            if (content.IsLoaded)
            {
                ConnectEditor();
            }
            else
            {
                content.Loaded += (sender, args) =>
                {
                    ConnectEditor();
                };
            }
        }
        void ConnectEditor()
        {
            //layout menu in contents
            content.ContextMenu = new ContextMenu();
            //edit
            var menuEditLayout = new MenuItem() { Header = "Edit Layout" };
            content.ContextMenu.Items.Add(menuEditLayout);
            menuEditLayout.Click += (sender, args) =>
            {
                // Showing the editor also enables focus syncing, so clicking into the content
                // selects the matching layout item.
                view.Show();
                editor.Activate();
                isLayoutActive = true;
            };
            //seprator
            content.ContextMenu.Items.Add(new Separator());
            //view xaml
            var menuViewXaml = new MenuItem() { Header = "View XAML" };
            content.ContextMenu.Items.Add(menuViewXaml);
            menuViewXaml.Click += (sender, args) =>
            {
                editor.ShowXamlCommand.Execute(null);
            };
            //view layout file
            var menuViewLayoutXml = new MenuItem() { Header = "View Layout File" };
            content.ContextMenu.Items.Add(menuViewLayoutXml);
            menuViewLayoutXml.Click += (sender, args) =>
            {
                editor.ShowLayoutViewerCommand.Execute(null);
            };
            //saved layout list
            var menuLayoutList = new MenuItem() { Header = "Layout List" };
            content.ContextMenu.Items.Add(menuLayoutList);
            menuLayoutList.Click += (sender, args) =>
            {
                ViewUtil.ShowDialog(new ViewLayoutDataViewModel(), true);
            };

            // The editor view is built after the menu, and event wiring comes last, so handlers
            // never run before `view` exists.
            view = ViewUtil.BuildView(editor, false);
            content.Unloaded += Content_Unloaded;
            content.GotKeyboardFocus += Content_GotKeyboardFocus;
            editor.PropertyChanged += ViewModel_PropertyChanged;
            editor.ViewCommandNotified += ViewModel_ViewCommandNotified;         

        }
        /// <summary>
        /// Closes the editor and detaches every handler added in `ConnectEditor`, so the editor
        /// stops calling into this connector.
        /// </summary>
        private void Content_Unloaded(object sender, RoutedEventArgs e)
        {
            editor.Close();
            content.Unloaded -= Content_Unloaded;
            content.GotKeyboardFocus -= Content_GotKeyboardFocus;
            editor.PropertyChanged -= ViewModel_PropertyChanged;
            editor.ViewCommandNotified -= ViewModel_ViewCommandNotified;
        }

        /// <summary>
        /// Shows the exception message. OK marks the exception handled so the application keeps
        /// running; Cancel leaves it unhandled for normal processing. Exceptions already handled
        /// elsewhere are skipped.
        /// </summary>
        private static void DispatcherUnhandledExceptionHandler( object sender,DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Handled) return;
            if (MessageBox.Show(e.Exception.Message + "\n\nPress OK to continue.", "Error", MessageBoxButton.OKCancel) == MessageBoxResult.OK )
            {
                e.Handled = true;
            }
        }
        void Content_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (isLayoutActive) SyncViewModelTree(e.OriginalSource as DependencyObject);
        }
        /// <summary>
        /// Walks upward from the focused element until the editor accepts a name. It follows visual
        /// parents for `Visual` objects and logical parents for content elements such as text runs,
        /// and stops at the root.
        /// </summary>
        private void SyncViewModelTree(DependencyObject obj)
        {
            if (obj == null) return;
            var ele = obj as FrameworkElement;
            if (ele != null && ele.Name != null)
            {                
                if (editor.SelectByName(ele.Name)) return;
            }
            if (obj is Visual)
            {
                SyncViewModelTree(VisualTreeHelper.GetParent(obj));
            }
            else if (obj is FrameworkContentElement)
            {
                SyncViewModelTree(((FrameworkContentElement)obj).Parent);
            }
        }
        
        #region Instance element adorner
        /// <summary>
        /// The adorner currently drawn, remembered so the next update can remove it.
        /// </summary>
        MarkerAdorner preAdorner;
        /// <summary>
        /// Delegate type used to queue `UpdateMarker` on the dispatcher.
        /// </summary>
        delegate void UpdateMarkerDelegate(ViewLayoutItem current);
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A new selection moves the marker; new XAML rebuilds the whole content.
            if (e.PropertyName == "CurrentItem")
                UpdateMarker(editor.CurrentItem);
            if (e.PropertyName == "XamlCode")
                RefreshTarget();            
        }
        void ViewModel_ViewCommandNotified(object sender, ViewCommandEventArgs e)
        {
            if (e.Command == "Hide")
            {
                isLayoutActive = false;
                UpdateMarker(null);
            }            
        }

        /// <summary>
        /// Layer the current adorner was added to; null when no marker is shown.
        /// </summary>
        AdornerLayer myAdornerLayer;
        Thumb preThumb;
        /// <summary>
        /// Always clears the previous marker, thumb and size text first, so passing null simply
        /// removes the highlight.
        /// </summary>
        private void UpdateMarker(ViewLayoutItem current)
        {
            if (myAdornerLayer != null)
                myAdornerLayer.Remove(preAdorner);
            if (preThumb != null)
                preThumb.Visibility = Visibility.Hidden;
            myAdornerLayer = null;
            editor.InfoText = "";
            if (current != null)
            {
                // Elements are matched by `Name` to the layout item's `Name` through a
                // logical-tree search of the content.
                var target = FindById(current.Name, content);
                if (target != null && preAdorner!=target)
                {                    
                    MakeAdorner(target);
                    MakeInfoText(target);
                    MakeCanvasThumb(target);
                }
            }
        }
        private void MakeAdorner(FrameworkElement ele)
        {
            // `GetAdornerLayer` returns null when no adorner layer exists above the element, in
            // which case no outline is drawn.
            myAdornerLayer = AdornerLayer.GetAdornerLayer(ele);
            if (myAdornerLayer != null)
            {                
                preAdorner = new MarkerAdorner(ele);
                myAdornerLayer.Add(preAdorner);
            }           
        }
        private void MakeInfoText(FrameworkElement ele)
        {
            // Rendered size with one decimal place; for example, an element 120.5 wide and 30 high
            // shows "SIZE: 120.5 x 30.0".
            editor.InfoText = string.Format(
                "SIZE: {0} x {1}", 
                double.IsNaN(ele.ActualWidth)? "*":ele.ActualWidth.ToString("0.0"),
                double.IsNaN(ele.ActualHeight) ? "*" : ele.ActualHeight.ToString("0.0")
                );
        }
        /// <summary>
        /// If the element sits in a `Grid`, that grid is what moves; otherwise the element itself.
        /// The thumb applies only when the moved object is a direct child of a `Canvas`. One thumb
        /// per canvas is reused, found by the canvas name plus "__CanvasThumb".
        /// </summary>
        private void MakeCanvasThumb(FrameworkElement ele)
        {
            var parent = ele.Parent as System.Windows.Controls.Grid;
            var grid = parent != null ? parent : ele;
            var canvas = grid.Parent as Canvas;
            if (canvas != null)
            {
                var name = canvas.Name + "__CanvasThumb";
                var thumb = (Thumb)FindById(name, content);
                if (thumb == null)
                {
                    thumb = new Thumb() { Name = name, Width = 10, Height = 10, Background = Brushes.Yellow };
                    canvas.Children.Add(thumb);
                    thumb.DragDelta += thumb_DragDelta;
                }
                thumb.Visibility = Visibility.Visible;
                // The thumb sits on the bottom-right corner. For a grid at left 50, top 20, sized
                // 100×40, the 10×10 thumb lands at left 140, top 50.
                System.Windows.Controls.Canvas.SetTop(thumb, Canvas.GetTop(grid) + grid.ActualHeight - thumb.Height);
                System.Windows.Controls.Canvas.SetLeft(thumb, Canvas.GetLeft(grid) + grid.ActualWidth - thumb.Width);
                preThumb = thumb;
                // `Tag` lists the elements the drag moves, here just the grid.
                preThumb.Tag = new List<FrameworkElement>(new[] { grid });
            }

        }

        /// <summary>
        /// Moves the thumb and every tagged element by the drag delta. The first element's new
        /// position, truncated to whole units, is written to the current layout item so the change
        /// persists.
        /// </summary>
        void thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = (Thumb)e.Source;
            Canvas.SetLeft(thumb, Canvas.GetLeft(thumb) + e.HorizontalChange);
            Canvas.SetTop(thumb, Canvas.GetTop(thumb) + e.VerticalChange);
            var list = (List<FrameworkElement>)thumb.Tag;
            foreach (var item in list)
            {
                Canvas.SetLeft(item, Canvas.GetLeft(item) + e.HorizontalChange);
                Canvas.SetTop(item, Canvas.GetTop(item) + e.VerticalChange);
            }
            editor.CurrentItem.Control.CanvasLeft = (int)Canvas.GetLeft(list.First());
            editor.CurrentItem.Control.CanvasTop = (int)Canvas.GetTop(list.First());
        }
        
        /// <summary>
        /// Depth-first search of the logical tree. Children that are not `FrameworkElement`s arrive
        /// as null and are skipped.
        /// </summary>
        FrameworkElement FindById( string name,FrameworkElement target)
        {
            if( target==null) return null;
            else if (target.Name == name) return target;
            else
            {
                foreach (var child in LogicalTreeHelper.GetChildren(target))
                {
                    var ele = child as FrameworkElement;
                    var find = FindById(name, ele);
                    if (find != null) return find;
                }
                return null;
            }
        }

        /// <summary>
        /// Clears the marker first, because the old elements are about to be replaced.
        /// </summary>
        private void RefreshTarget()
        {
            UpdateMarker(null);
            var xaml = editor.XamlCode;
            FrameworkElement ele;
            try
            {
                ele = xaml == null ? null : (FrameworkElement)System.Windows.Markup.XamlReader.Parse(xaml);
                content.Content = ele;
            }
            catch (System.Windows.Markup.XamlParseException parseError)
            {
                System.Diagnostics.Debug.WriteLine(parseError.ToString());
                System.Diagnostics.Debug.WriteLine(xaml);
                var lineText = parseError.LineNumber > 0 ? xaml.Split('\n').Skip(parseError.LineNumber - 1).First() : "";
                content.Content = parseError.Message + "\n" + lineText;
            }
            catch (Exception error)
            {
                System.Diagnostics.Debug.WriteLine(error.ToString());
                System.Diagnostics.Debug.WriteLine(xaml);
                content.Content = error.Message;
            }
            // Queued at `Background` priority so the new content is laid out before the marker is
            // placed and sizes are measured.
            Dispatcher.BeginInvoke(new UpdateMarkerDelegate(UpdateMarker), DispatcherPriority.Background, editor.CurrentItem);
            var window = content as Window;
            if (window != null) window.Activate();
        }

        /// <summary>
        /// Draws a 3-unit yellow rectangle around the adorned element's rendered bounds.
        /// </summary>
        internal class MarkerAdorner : Adorner
        {
            public MarkerAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
            }

            protected override void OnRender(DrawingContext drawingContext)
            {
                Rect adornedElementRect = new Rect(this.AdornedElement.RenderSize);
                Pen myPen = new Pen(new SolidColorBrush(Colors.Yellow), 3.0);

                drawingContext.DrawRectangle(null, myPen, adornedElementRect);
            }
        }
        #endregion
        
    }


}
