/*
 * Supplies optional header settings for a given ViewControl: size, alignment, font size and
 * colours. Each nullable return lets a provider leave that setting unspecified. Colours come back
 * as strings.
 */
using System.Windows;

namespace ViewMaker.Core.Controls
{
    public interface IHeaderPropProvider
    {
        int? GetHeaderWidth(ViewControl ctrl);
        int? GetHeaderHeight(ViewControl ctrl);

        LayoutHorizontalAlignment? GetHeaderHorizontalContentAlignment(ViewControl ctrl);
        LayoutVerticalAlignment? GetHeaderVerticalAlignment(ViewControl ctrl);

        double? GetHeaderFontSize(ViewControl ctrl);
        string GetHeaderForeground(ViewControl ctrl);
        string GetHeaderBackground(ViewControl ctrl);
    }

}
