/*
 * Supplies optional width and height for the items of a given ViewControl.
 */
using System.Windows;

namespace ViewMaker.Core.Controls
{
    public interface IItemPropProvider
    {
        int? GetItemWidth(ViewControl ctrl);
        int? GetItemHeight(ViewControl ctrl);
    }
}
