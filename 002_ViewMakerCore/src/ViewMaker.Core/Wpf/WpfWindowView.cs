/*
 * Wraps a new WPF Window whose DataContext is the given view model and whose title and appearance
 * come from the root layout item's caption and window settings. The constructor stores the root
 * item, creates the window, attaches the IViewCommandHelper from the service locator, and then
 * applies the settings. Show, ShowDialog and Close call the window directly, and Content returns
 * the window itself.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using ViewMaker.Core.Controls;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Wpf
{
    public class WpfWindowView : IView, IViewContent
    {
        private Window _window;

        public Window Window
        {
            get { return _window; }
        }

        ViewLayoutItem rootItem;

        public WpfWindowView(ViewLayoutItem rootItem, object viewModel)
        {
            this.rootItem = rootItem;

            _window = new Window();
            _window.DataContext = viewModel;

            ViewCommandBehavior.SetHelper(_window, ServiceLocator.GetService<IViewCommandHelper>());
            // Runs after the DataContext is set, so the closing-command binding made in
            // SetWindowsInfo resolves against the view model.
            SetWindowsInfo();
        }

        private void SetWindowsInfo()
        {
            if (rootItem.Caption != null)
                Window.Title = rootItem.Caption;

            var settings = rootItem.Element.WindowSettings;

            // An explicit WindowState takes priority, and the sizing logic below is skipped
            // entirely.
            if (settings.State.HasValue)
            {
                Window.WindowState = settings.State.Value;
            }
            else
            {
                // The window starts sized to its content on both axes and switches to Manual after
                // the first render, so it opens fitted to its content but the user can resize it
                // afterwards. A fixed Height leaves only Width fitted. A fixed Width then leaves
                // only Height fitted, or Manual when both are fixed, e.g. Height 300 and Width 400
                // ends as Manual.
                Window.SizeToContent = SizeToContent.WidthAndHeight;
                Window.ContentRendered += (sender, args) => { Window.SizeToContent = SizeToContent.Manual; };
                if (settings.Height != null)
                {
                    Window.Height = settings.Height.Value;
                    Window.SizeToContent = SizeToContent.Width;
                }
                if (settings.Width != null)
                {
                    Window.Width = settings.Width.Value;
                    Window.SizeToContent = Window.SizeToContent == SizeToContent.Width ? SizeToContent.Manual : SizeToContent.Height;
                }
            }

            if (settings.FontSize != null)
                Window.FontSize = settings.FontSize.Value;

            // Colors go through the Brush type converter, so names like "Red" or hex strings like
            // "#FF0000" are accepted.
            if (!string.IsNullOrEmpty(settings.Foreground))
                Window.Foreground = (Brush)TypeDescriptor.GetConverter(typeof(Brush)).ConvertFromString(settings.Foreground);

            if (!string.IsNullOrEmpty(settings.Background))
                Window.Background = (Brush)TypeDescriptor.GetConverter(typeof(Brush)).ConvertFromString(settings.Background);

            if (settings.ResizeMode != null)
                Window.ResizeMode = settings.ResizeMode.Value;

            // ClosingCommand is used as a binding path, resolved against the window's DataContext.
            if (!string.IsNullOrEmpty(settings.ClosingCommand))
                BindingOperations.SetBinding(Window, WindowClosingBehavior.CommandProperty, new Binding(settings.ClosingCommand));
        }

        public void Show()
        {
            Window.Show();
        }

        public void ShowDialog()
        {
            Window.ShowDialog();
        }

        public void Close()
        {
            Window.Close();
        }

        public object Content
        {
            get
            {
                return Window;
            }
        }
    }
}
