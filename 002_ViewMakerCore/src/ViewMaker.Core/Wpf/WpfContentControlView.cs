/*
 * Wraps a ContentControl as view content for a view model. The control is either the one passed in
 * or a new one. It gets the view model as its DataContext and a command helper from the
 * ServiceLocator. Font size and foreground and background brushes are then taken from the root
 * element's window settings whenever those settings are present.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ViewMaker.Core.Controls;
using System.Xml.Serialization;
using ViewMaker.Core.Utils;

namespace ViewMaker.Core.Wpf
{
    public class WpfContentControlView : IViewContent
    {
        ContentControl content;

        public ContentControl ContentControl
        {
            get
            {
                return content;
            }
        }
        public object Content
        {
            get
            {
                return content;
            }
        }
        public WpfContentControlView(
            ViewLayoutItem rootItem,
            Object viewModel,
            ContentControl content = null)
        {
            // A null argument creates a fresh ContentControl. IsTabStop is false, so the wrapper
            // itself never takes keyboard focus in tab order.
            this.content = content ?? new System.Windows.Controls.ContentControl();
            this.content.IsTabStop = false;
            this.content.DataContext = viewModel;
            // Setting the attached property runs ViewCommandBehavior's callback, which attaches
            // the helper to this control. DataContext is assigned first so the helper can find the
            // view model there.
            ViewCommandBehavior.SetHelper(this.content,
                ServiceLocator.GetService<IViewCommandHelper>());

            var settings = rootItem.Element.WindowSettings;
            if (settings.FontSize.HasValue) this.content.FontSize = settings.FontSize.Value;
            if (!string.IsNullOrEmpty(settings.Foreground))
            {
                // The Brush type converter parses color names or hex strings such as "#FF0000". An
                // unparsable string throws here.
                this.content.Foreground = (Brush)System.ComponentModel.TypeDescriptor
                    .GetConverter(typeof(Brush)).ConvertFromString(settings.Foreground);
            }
            if (!string.IsNullOrEmpty(settings.Background))
            {
                this.content.Background = (Brush)System.ComponentModel.TypeDescriptor
                    .GetConverter(typeof(Brush)).ConvertFromString(settings.Background);
            }
        }

    }
}
