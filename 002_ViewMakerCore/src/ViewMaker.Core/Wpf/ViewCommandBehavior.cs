/*
 * Attached Helper property that ties an IViewCommandHelper to a FrameworkElement. Whenever the
 * value changes, the previous helper is detached and the new one is attached to the element, so a
 * helper stays connected only while it is the property's value. A value set on an element that is
 * not a FrameworkElement is stored but never attached.
 */
using System.Windows;

namespace ViewMaker.Core.Wpf
{
    public static class ViewCommandBehavior
    {
        public static readonly DependencyProperty HelperProperty = DependencyProperty.RegisterAttached("Helper", typeof(IViewCommandHelper), typeof(ViewCommandBehavior), new PropertyMetadata(HelperCallback));

        public static IViewCommandHelper GetHelper(FrameworkElement obj)
        {
            return (IViewCommandHelper)obj.GetValue(HelperProperty);
        }

        public static void SetHelper(FrameworkElement obj, IViewCommandHelper value)
        {
            obj.SetValue(HelperProperty, value);
        }

        static void HelperCallback(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (obj is FrameworkElement)
            {
                FrameworkElement element = (FrameworkElement)obj;
                // When the value is replaced or cleared, the old helper is detached first, so two
                // helpers never stay attached to the same element through this property.
                if (args.OldValue != null)
                {
                    IViewCommandHelper helper = (IViewCommandHelper)args.OldValue;
                    if (helper != null) helper.Detach();
                }
                if (args.NewValue != null)
                {
                    IViewCommandHelper helper = (IViewCommandHelper)args.NewValue;
                    if (helper != null) helper.Attach(element);
                }
            }
        }
    }
}
