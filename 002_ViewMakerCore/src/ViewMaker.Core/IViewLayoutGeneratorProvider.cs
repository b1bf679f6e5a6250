/*
 * Produces a ViewLayoutItem through a parameterless Generate call, taking no view model argument.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IViewLayoutGeneratorProvider
    {
        ViewLayoutItem Generate();
    }
}
