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
            SetWindowsInfo();
        }

        private void SetWindowsInfo()
        {
            if (rootItem.Caption != null)
                Window.Title = rootItem.Caption;

            var win = rootItem.Element.WindowSettings;

            if (win.State.HasValue)
            {
                Window.WindowState = win.State.Value;
            }
            else
            {
                Window.SizeToContent = SizeToContent.WidthAndHeight;
                Window.ContentRendered += (e, t) => { Window.SizeToContent = SizeToContent.Manual; };
                if (win.Height != null)
                {
                    Window.Height = win.Height.Value;
                    Window.SizeToContent = SizeToContent.Width;
                }
                if (win.Width != null)
                {
                    Window.Width = win.Width.Value;
                    Window.SizeToContent = Window.SizeToContent == SizeToContent.Width ? SizeToContent.Manual : SizeToContent.Height;
                }
            }

            if (win.FontSize != null)
                Window.FontSize = win.FontSize.Value;

            if (!string.IsNullOrEmpty(win.Foreground))
                Window.Foreground = (Brush)TypeDescriptor.GetConverter(typeof(Brush)).ConvertFromString(win.Foreground);

            if (!string.IsNullOrEmpty(win.Background))
                Window.Background = (Brush)TypeDescriptor.GetConverter(typeof(Brush)).ConvertFromString(win.Background);

            if (win.ResizeMode != null)
                Window.ResizeMode = win.ResizeMode.Value;

            if (!string.IsNullOrEmpty(win.ClosingCommand))
                BindingOperations.SetBinding(Window, WindowClosingBehavior.CommandProperty, new Binding(win.ClosingCommand));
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
