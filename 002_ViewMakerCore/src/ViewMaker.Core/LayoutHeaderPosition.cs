/*
 * Header placement choices; Default is first, so it is the zero value.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core
{
    public enum LayoutHeaderPosition { Default, Left, Top, Hidden, Flat }
}
