/*
 * Links an IViewCommand view model to a FrameworkElement through Attach, undone by Detach.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IViewCommandHelper
    {
        IViewCommand ViewModel { get; set; }
        void Attach(FrameworkElement control);
        void Detach();

    }
}
