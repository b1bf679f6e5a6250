/*
 * Vertical alignment choices; Top is zero, so an unset field means Top.
 */
using System.ComponentModel.DataAnnotations;

namespace ViewMaker.Core
{
    public enum LayoutVerticalAlignment { Top, Center, Bottom, Stretch }
}
