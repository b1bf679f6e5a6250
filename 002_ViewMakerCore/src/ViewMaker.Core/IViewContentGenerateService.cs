/*
 * Contract for building view content from a view model and an optional layout.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IViewContentGenerateService
    {
        IViewContent BuildContent(object viewModel, ViewLayoutItem layout = null, bool editable = true);
    }
}
