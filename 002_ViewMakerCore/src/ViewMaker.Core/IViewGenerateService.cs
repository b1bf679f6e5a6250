/*
 * Builds a window view for a view model; layout defaults to null, editable to true.
 */
namespace ViewMaker.Core
{
    public interface IViewGenerateService : IViewContentGenerateService
    {
        IView BuildWindowView(object viewModel, ViewLayoutItem layout = null, bool editable = true);
    }
}
