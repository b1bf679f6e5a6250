/*
 * Two orientations; Horizontal is the zero value and so the default.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core
{
    public enum LayoutOrientation { Horizontal, Vertical }
}
