/*
 * Exposes the view model Type associated with a layout editor.
 */
using System;

namespace ViewMaker.Core
{
    public interface IViewLayoutEditor
    {
        Type ViewModelType { get; }
    }
}
