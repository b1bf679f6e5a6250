/*
 * MEF-exported service that builds a window view for a view model. The inherited
 * GenerateViewLayout produces the layout from the layout passed in, which may be null. A
 * WpfWindowView is created from that layout, and the inherited BuildContent fills its window
 * before the view is returned.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core.Wpf
{
    [Export(typeof(IViewGenerateService))]
    public class WpfWindowGenerateService 
        : WpfViewContentGenerateService, IViewGenerateService
    {
        public WpfWindowGenerateService()
        {
        }

        public IView BuildWindowView(object viewModel, ViewLayoutItem layout = null, bool editable = true)
        {
            layout = GenerateViewLayout(viewModel, layout);

            WpfWindowView view = new WpfWindowView(layout, viewModel);

            BuildContent(view.Window, viewModel, layout, true, editable);
            return view;
        }
    }
}
