/*
 * Lists the four sides a layout item can dock to.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core
{
    public enum LayoutDock { Left, Top, Right, Bottom }
}
