/*
 * Builds a layout tree from a view model, or one child item from a parent and a property.
 */
using System.Linq;
using System.Reflection;

namespace ViewMaker.Core
{
    public interface IViewLayoutGenerator
    {

        ViewLayoutItem Generate(object vm, LayoutGenerateFlag flag = LayoutGenerateFlag.All);
        /// <summary>
        /// The default flag All is 0xFFFF, so WithoutName (0x00010000) stays unset.
        /// </summary>
        ViewLayoutItem GenerateChild(ViewLayoutItem parent, PropertyInfo propInfo, LayoutGenerateFlag flag = LayoutGenerateFlag.All);
    }
}
