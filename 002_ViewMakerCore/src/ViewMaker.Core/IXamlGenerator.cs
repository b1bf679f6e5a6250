/*
 * Turns a root ViewLayoutItem into a XAML string in one call.
 */
using System.Windows;

namespace ViewMaker.Core
{
    public interface IXamlGenerator
    {
        string Generate(ViewLayoutItem rootItem);
    }
}
