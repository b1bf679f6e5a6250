/*
 * A view that can be shown modelessly or as a dialog, and closed.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IView : IViewContent
    {
        void Show();
        void ShowDialog();
        void Close();
    }
}
