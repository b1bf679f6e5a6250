/*
 * Horizontal alignment choices; Left is first and therefore the zero value.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core
{
    public enum LayoutHorizontalAlignment { Left, Center, Right, Stretch }
}
