/*
 * Static entry points for showing or building a view for a view model. Each rejects a null view
 * model with ArgumentNullException and resolves the IViewGenerateService from the ServiceLocator
 * on every call. Show and ShowDialog build a window view through BuildView and then display it.
 */
using System;
using ViewMaker.Core.Utils;
using System.Windows;

namespace ViewMaker
{
    public static class ViewUtil
    {
        public static void Show(Object vm, bool editable = true)
        {
            if (vm == null) throw new ArgumentNullException("vm");

            BuildView(vm, editable).Show();
        }

        public static void ShowDialog(Object vm, bool editable = true)
        {
            if (vm == null) throw new ArgumentNullException("vm");
            BuildView(vm, editable).ShowDialog();
        }

        /// <summary>
        /// Builds only the content, with no layout passed (null), and returns its Content object
        /// rather than a window.
        /// </summary>
        public static Object BuildContent(Object vm, bool editable = true)
        {
            if (vm == null) throw new ArgumentNullException("vm");
            return
                ServiceLocator.GetService<ViewMaker.Core.IViewGenerateService>()
                .BuildContent(vm, null, editable).Content;
        }

        public static ViewMaker.Core.IView BuildView(Object vm, bool editable = true)
        {
            if (vm == null) throw new ArgumentNullException("vm");
            return ServiceLocator.GetService<ViewMaker.Core.IViewGenerateService>()
                .BuildWindowView(vm, null, editable);
        }
    }
}
