/*
 * Exposes read-only Content, typed as object so any kind can be returned.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IViewContent
    {
        object Content { get; }
    }
}
